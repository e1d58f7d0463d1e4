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

	[Serializable]
	public class IKSolverCCD : IKSolver { }

	public abstract class IK : MonoBehaviour
	{
		public bool fixTransforms = true;
		public abstract IKSolver GetIKSolver();
	}

	public class CCDIK : IK
	{
		public IKSolverCCD solver = new IKSolverCCD();
		public override IKSolver GetIKSolver() { return solver; }
	}
}

namespace BehaviorDesigner { internal static class NamespaceMarker { } }
namespace BehaviorDesigner.Runtime { internal static class NamespaceMarker { } }
namespace BehaviorDesigner.Runtime.Tasks { internal static class NamespaceMarker { } }
namespace MovementEffects { internal static class NamespaceMarker { } }
namespace AnimationOrTween { internal static class NamespaceMarker { } }
namespace Kame_BDTask { internal static class NamespaceMarker { } }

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

// tweens a GameObject: each tween is a component on its target that runs `time` seconds after `delay`, eased,
// then sends `oncomplete` to `oncompletetarget` (default: the target)
public class iTween : MonoBehaviour
{
	public enum EaseType { easeInQuad, easeOutQuad, easeOutExpo, easeOutCirc, linear, easeOutBack }
	public enum LoopType { none, loop, pingPong }

	string kind;
	Hashtable args;
	float delay, duration, elapsed;
	bool local, begun, reverse;
	EaseType ease;
	LoopType loopType;
	Vector3 from, to;

	public static Hashtable Hash(params object[] args)
	{
		var h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	public static void MoveTo(GameObject target, Vector3 position, float time) { MoveTo(target, Hash("position", position, "time", time)); }
	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, "move", args); }
	public static void RotateTo(GameObject target, Vector3 rotation, float time) { RotateTo(target, Hash("rotation", rotation, "time", time)); }
	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, "rotate", args); }
	// plays "audioclip" on the target's AudioSource
	public static void Stab(GameObject target, Hashtable args) { Launch(target, "stab", args); }
	// the game's modified iTween adds a flag its calls always pass as false; it is a plain Stab
	public static void Stab(GameObject target, Hashtable args, bool flag) { Launch(target, "stab", args); }

	static float F(Hashtable a, string key, float def) { return a.Contains(key) ? Convert.ToSingle(a[key]) : def; }

	// a new tween of the same kind replaces the running one, as iTween's conflict check does
	static void Launch(GameObject target, string kind, Hashtable args)
	{
		foreach (var old in target.GetComponents<iTween>()) if (old.kind == kind) Destroy(old);
		var t = target.AddComponent<iTween>();
		t.kind = kind;
		t.args = args;
		t.delay = F(args, "delay", 0f);
		t.duration = F(args, "time", kind == "stab" && args["audioclip"] is AudioClip c ? c.length / F(args, "pitch", 1f) : 1f);
		t.ease = args["easetype"] is EaseType e ? e : args["easetype"] is string s ? (EaseType)Enum.Parse(typeof(EaseType), s) : EaseType.easeOutExpo;
		t.loopType = args["looptype"] is LoopType l ? l : LoopType.none;
		t.local = args["islocal"] is bool b ? b : false;
	}

	void Begin()
	{
		if (kind == "move")
		{
			from = local ? transform.localPosition : transform.position;
			to = args["position"] is Transform pt ? pt.position : args["position"] is Vector3 p ? p : from;
		}
		else if (kind == "rotate")
		{
			from = local ? transform.localEulerAngles : transform.eulerAngles;
			to = args["rotation"] is Transform rt ? rt.eulerAngles : args["rotation"] is Vector3 r ? r : from;
		}
		to = new Vector3(F(args, "x", to.x), F(args, "y", to.y), F(args, "z", to.z));
	}

	void Sound()
	{
		if (!(args["audioclip"] is AudioClip clip)) return;
		var source = args["audiosource"] as AudioSource ?? GetComponent<AudioSource>() ?? gameObject.AddComponent<AudioSource>();
		source.clip = clip;
		source.pitch = F(args, "pitch", 1f);
		source.PlayOneShot(clip, F(args, "volume", 1f));
	}

	static float Ease(EaseType e, float t)
	{
		switch (e)
		{
			case EaseType.easeInQuad: return t * t;
			case EaseType.easeOutQuad: return -t * (t - 2f);
			case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
			case EaseType.easeOutCirc: t -= 1f; return Mathf.Sqrt(1f - t * t);
			case EaseType.easeOutBack: t -= 1f; return t * t * (2.70158f * t + 1.70158f) + 1f;
			default: return t;
		}
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		if (elapsed < delay) return;
		if (!begun)
		{
			begun = true;
			Begin();
			if (kind == "stab") Sound();
		}
		float t = duration <= 0f ? 1f : Mathf.Clamp01((elapsed - delay) / duration);
		float e = Ease(ease, reverse ? 1f - t : t);
		Vector3 v = kind == "rotate"
			? new Vector3(from.x + Mathf.DeltaAngle(from.x, to.x) * e, from.y + Mathf.DeltaAngle(from.y, to.y) * e, from.z + Mathf.DeltaAngle(from.z, to.z) * e)
			: Vector3.LerpUnclamped(from, to, e);
		if (kind == "move") { if (local) transform.localPosition = v; else transform.position = v; }
		if (kind == "rotate") { if (local) transform.localEulerAngles = v; else transform.eulerAngles = v; }
		if (t < 1f) return;
		if (loopType == LoopType.none) Destroy(this);
		else
		{
			elapsed = delay;
			reverse = loopType == LoopType.pingPong && !reverse;
			if (kind == "stab") Sound();
		}
		if (args["oncomplete"] is string method)
			(args["oncompletetarget"] as GameObject ?? gameObject).SendMessage(method, args["oncompleteparams"]);
	}
}
