// Stand-ins for the third-party assets the scripts call: the game's modified FirstPersonController, iTween,
// Final IK's CCDIK, SpringBone, BoneFixer, and namespaces that are only named in a using
using System;
using System.Collections;
using UnityEngine;

namespace UnityStandardAssets.Characters.FirstPerson
{
	// walks with the Horizontal/Vertical axes along its forward/right, turns with Mouse X (yaw) and Mouse Y (its camera's pitch)
	public class FirstPersonController : MonoBehaviour
	{
		public bool MenuOn;
		public bool MouseLock;
		public float TargetFOV = 60f;
		[SerializeField] float m_WalkSpeed = 5f;
		[SerializeField] float m_XSensitivity = 2f;
		[SerializeField] float m_YSensitivity = 2f;
		bool _CursorLock = true;
		float _Pitch;

		public bool GetCursorLock() { return _CursorLock; }
		public void SetCursorLock(bool value) { _CursorLock = value; }

		void Update()
		{
			if (MenuOn) return;
			if (!MouseLock)
			{
				transform.localRotation *= Quaternion.Euler(0f, Input.GetAxis("Mouse X") * m_XSensitivity, 0f);
				var cam = GetComponentInChildren<Camera>();
				if (cam != null)
				{
					_Pitch = Mathf.Clamp(_Pitch - Input.GetAxis("Mouse Y") * m_YSensitivity, -90f, 90f);
					cam.transform.localRotation = Quaternion.Euler(_Pitch, 0f, 0f);
				}
			}
			var input = new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"));
			if (input.sqrMagnitude > 1f) input = input.normalized;
			Vector3 move = transform.forward * input.y + transform.right * input.x;
			move.y = 0f;
			transform.position += move * (m_WalkSpeed * Time.deltaTime);
		}
	}
}

namespace RootMotion.FinalIK
{
	[Serializable]
	public class IKSolver
	{
		public Vector3 IKPosition;
		public float IKPositionWeight = 1f;
	}

	/// <summary>
	/// The stub never moves bones. The solver's IKPosition and weight are only stored, whereas
	/// Final IK's CCDIK solves toward them each frame.
	/// </summary>
	public class CCDIK : MonoBehaviour
	{
		public bool fixTransforms = true;
		public IKSolver solver = new IKSolver();
		public IKSolver GetIKSolver() { return solver; }
	}
}

namespace BehaviorDesigner { internal static class NamespaceMarker { } }
namespace BehaviorDesigner.Runtime { internal static class NamespaceMarker { } }
namespace BehaviorDesigner.Runtime.Tasks { internal static class NamespaceMarker { } }
namespace MovementEffects { internal static class NamespaceMarker { } }
namespace AnimationOrTween { internal static class NamespaceMarker { } }

// the game's spring bone (hair, skirt): holds its settings
public class SpringBone : MonoBehaviour
{
	public float stiffnessForce = 0.01f;
	public bool _Enabled = true;
}

public class BoneFixer : MonoBehaviour
{
	public bool _Enabled = true;
}

// rotates a GameObject to the angles "x", "y", "z" (local with "islocal"): each tween is a component on its target that
// runs `time` seconds after `delay`, eased, then sends `oncomplete` to `oncompletetarget` (default: the target)
public class iTween : MonoBehaviour
{
	public enum EaseType { easeOutExpo, easeOutCirc, easeOutBack }

	Hashtable args;
	float delay, duration, elapsed;
	bool local, begun;
	EaseType ease;
	Vector3 from, to;

	public static Hashtable Hash(params object[] args)
	{
		var h = new Hashtable();
		// An odd trailing key is dropped here. iTween instead logs an error and returns null.
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	static float F(Hashtable a, string key, float def) { return a.Contains(key) ? Convert.ToSingle(a[key]) : def; }

	// a new rotation replaces the running one, as iTween's conflict check does
	public static void RotateTo(GameObject target, Hashtable args)
	{
		foreach (var old in target.GetComponents<iTween>()) Destroy(old);
		var t = target.AddComponent<iTween>();
		t.args = args;
		t.delay = F(args, "delay", 0f);
		t.duration = F(args, "time", 1f);
		t.ease = args["easetype"] is EaseType e ? e : EaseType.easeOutExpo;
		t.local = args["islocal"] is bool b && b;
	}

	static float Ease(EaseType e, float t)
	{
		switch (e)
		{
			case EaseType.easeOutCirc: t -= 1f; return Mathf.Sqrt(1f - t * t);
			case EaseType.easeOutBack: t -= 1f; return t * t * (2.70158f * t + 1.70158f) + 1f;
			default: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
		}
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		if (elapsed < delay) return;
		if (!begun)
		{
			begun = true;
			from = local ? transform.localEulerAngles : transform.eulerAngles;
			to = new Vector3(F(args, "x", from.x), F(args, "y", from.y), F(args, "z", from.z));
		}
		float t = duration <= 0f ? 1f : Mathf.Clamp01((elapsed - delay) / duration);
		float e = Ease(ease, t);
		var v = new Vector3(from.x + Mathf.DeltaAngle(from.x, to.x) * e, from.y + Mathf.DeltaAngle(from.y, to.y) * e, from.z + Mathf.DeltaAngle(from.z, to.z) * e);
		if (local) transform.localEulerAngles = v; else transform.eulerAngles = v;
		if (t < 1f) return;
		Destroy(this);
		if (args["oncomplete"] is string method) (args["oncompletetarget"] as GameObject ?? gameObject).SendMessage(method);
	}
}
