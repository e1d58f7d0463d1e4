/*
 * Lets a throwing JS handle a toy. The nested Positioner wraps the toy's positioner and semaphore
 * components, fetched in Start, behind placement, attach, detach, force and release calls. The toy
 * itself holds an optional target mark and takes the lock while it is thrown.
 */
using UnityEngine;

// おもちゃ (TOY): JS が投げるときの制御。位置合わせは同じオブジェクトの js5ObjectPositioner を GetPositioner() 越しに使う
public class ToyController : MonoBehaviour
{
	// 投げる側から見たおもちゃの位置合わせ
	public class Positioner
	{
		ToyController _toy;
		js5ObjectPositioner _pos;

		public Positioner(ToyController toy)
		{
			_toy = toy;
			// Captures _Pos when built, which is in Start after _Pos is fetched; GetPositioner
			// returns null before Start.
			_pos = toy._Pos;
		}

		public bool CheckOwner() { return _pos.CheckOwner(); }

		public js5World.JSObjectType GetPositionType() { return _pos.ObjectType; }

		public void SetTransformPos(Vector3 pos) { _toy.transform.position = pos; }

		public void AttachObject(GameObject pos01, GameObject pos02, Transform rootTransform)
		{
			_pos.AttachObject(pos01, pos02, rootTransform);
		}

		public void DetachObject() { _pos.ReleaseObject(); }

		// 投擲目標があれば、力の水平成分をその方向へ向ける
		public void ApplyForceObject(Vector3 force)
		{
			// Keeps the throw's speeds but aims it: force (3, 2, 4) becomes horizontal speed 5
			// toward the mark plus 2 upward.
			if(_toy._TargetMark)
			{
				Vector3 to = _toy._TargetMark.transform.position - _toy.transform.position;
				to.y = 0f;
				float up = force.y;
				force.y = 0f;
				force = to.normalized * force.magnitude + Vector3.up * up;
			}
			// VelocityChange ignores the toy's mass.
			_pos.Rigidbody.AddForce(force, ForceMode.VelocityChange);
		}

		// 投げた JS の所有を手放す (ロックは着地で js5ObjectPositioner が外す)
		public void release() { _toy._Semaph.ReleaseOwner(); }
	}

	[SerializeField]
	GameObject _TargetMark;
	js5ObjectPositioner _Pos;
	js5ObjectSemaphore _Semaph;
	Positioner _Positioner;

	void Start()
	{
		_Pos = GetComponent<js5ObjectPositioner>();
		_Semaph = GetComponent<js5ObjectSemaphore>();
		_Positioner = new Positioner(this);
	}

	public Positioner GetPositioner() { return _Positioner; }

	// 投げられる位置 (手の中か地面の上) にまだない: 飛んでいる間は true
	public bool IsEmptyWaitPostion()
	{
		// In flight means neither kinematic (held) nor resting on the ground.
		return !_Pos.IsKinematic && !_Pos.ObjectOnGround;
	}

	// 投げる間の制御権: ほかの者が取れないようにロックする
	public void HoldController()
	{
		_Semaph.LockObject = true;
	}

	public void SetTargetMark(GameObject target)
	{
		_TargetMark = target;
	}

	public void ResetController()
	{
		// With no mark, the next throw keeps its force direction unchanged.
		_TargetMark = null;
	}
}
