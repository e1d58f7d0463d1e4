/*
 * Moves the player's two hands every LateUpdate. Each hand eases toward its move target or its
 * home and keeps the home's rotation, while the right hand adds a wrist twist, a stroking sway and
 * a twitch on top. Callers set targets and states, optionally delayed, start and stop the sway and
 * twitch, set twist ranges, and play named poses on the Animator. The dekopin03 event forwards the
 * flick to the right hand's target.
 */
using UnityEngine;

// プレイヤーの手 (HandRig)。右手・左手はムーブターゲットかホームへ追従し、向きはホームのまま。
// 右手のポーズは同じオブジェクトの Animator のステート (RHandPose の名前) を再生する。
public class HandScript : MonoBehaviour
{
	public enum HandState { home, movetarget }
	public enum RHandPose { none, pick, release, nigiri, goo, naderi, spin, dekopin01, dekopin02, dekopin03 }

	// 痙攣 (デコピンのため): pulseTime 毎に指先が power だけぴくつく
	[System.Serializable]
	public class Keiren
	{
		public float pulseTime = 0.1f;
		public float power = 0.005f;
	}

	class Hand
	{
		public GameObject target;
		public HandState state;
		public HandState nextState;
		public float stateTime;
		public Vector3 basePos;

		// movetarget で目標があれば目標へ、ほかはホームへ寄せた位置
		public Vector3 Follow(Transform home, float k)
		{
			// A pending state takes effect on the first frame at or after stateTime:
			// SetRightHandState(movetarget, 0.5) at t = 10 switches at t ≥ 10.5.
			if(Time.time >= stateTime) state = nextState;
			// With no target, or a destroyed one, the hand falls back to home even in movetarget.
			Transform goal = (state == HandState.movetarget && target) ? target.transform : home;
			// Covers fraction k of the remaining distance each frame, so it slows as it arrives.
			basePos = Vector3.Lerp(basePos, goal.position, k);
			return basePos;
		}
	}

	[SerializeField]
	Transform _RightHand;
	[SerializeField]
	Transform _RightHome;
	[SerializeField]
	Transform _LeftHand;
	[SerializeField]
	Transform _LeftHome;
	[SerializeField]
	float _FollowSpeed = 10f;
	[SerializeField]
	RHandPose _Pose;
	public Keiren _Keiren = new Keiren();
	[SerializeField]
	float _NaderiCycle = 0.6f;
	[SerializeField]
	float _NaderiWidth = 0.05f;

	Hand _Right = new Hand();
	Hand _Left = new Hand();
	Animator _Animator;
	bool _Keirening;
	float _KeirenSign = 1f;
	float _NextPulseTime;
	bool _Naderi;
	float _NaderiStart;
	float _SpinFrom, _SpinTo, _SpinStart, _SpinTime;

	void Start()
	{
		_Animator = GetComponent<Animator>();
		_Right.basePos = _RightHand.position;
		_Left.basePos = _LeftHand.position;
	}

	void LateUpdate()
	{
		// At speed 10 and 1/60 s, k ≈ 0.17; a frame of 0.1 s or more makes k 1, snapping the
		// hands.
		float k = Mathf.Clamp01(_FollowSpeed * Time.deltaTime);

		_LeftHand.position = _Left.Follow(_LeftHome, k);
		_LeftHand.rotation = _LeftHome.rotation;

		// The twist turns about the hand's own Y after the home rotation, so it stays relative to
		// home.
		Quaternion rot = _RightHome.rotation * Quaternion.Euler(0f, GetSpin(), 0f);
		Vector3 offset = Vector3.zero;
		if(_Naderi)
			offset += rot * Vector3.right * (_NaderiWidth * Mathf.Sin(NaderiPhase()));
		if(_Keirening)
		{
			// Since StartKeiren sets the pulse time to now, the first frame flips at once; after
			// that the offset alternates ±power every pulseTime (±0.005 every 0.1 s).
			if(Time.time >= _NextPulseTime)
			{
				_KeirenSign = -_KeirenSign;
				_NextPulseTime = Time.time + _Keiren.pulseTime;
			}
			offset += rot * Vector3.up * (_Keiren.power * _KeirenSign);
		}
		// The offset is added after Follow, so basePos never builds up the sway or twitch.
		_RightHand.position = _Right.Follow(_RightHome, k) + offset;
		_RightHand.rotation = rot;
	}

	// ---------------- 移動 ----------------

	public void SetRightHandMoveTarget(GameObject target)
	{
		_Right.target = target;
	}

	public void SetLeftHandMoveTarget(GameObject target)
	{
		_Left.target = target;
	}

	// delay 秒後に state になる
	public void SetRightHandState(HandState state, float delay = 0f)
	{
		_Right.nextState = state;
		_Right.stateTime = Time.time + delay;
	}

	public void SetLeftHandState(HandState state, float delay = 0f)
	{
		_Left.nextState = state;
		_Left.stateTime = Time.time + delay;
	}

	public Vector3 GetForward()
	{
		return _RightHand.forward;
	}

	// ---------------- ポーズ ----------------

	public void SetRightHandPose(RHandPose pose)
	{
		_Pose = pose;
		// Plays the Animator state named after the enum member on layer 0, fading over 0.1 from
		// the clip's start.
		_Animator.CrossFade(pose.ToString(), 0.1f, 0, 0f);
	}

	// dekopin03 のクリップのイベント: 指を弾いた瞬間を右手の目標 (HangTargetMover) に伝える
	void FireDekopin()
	{
		// Sent to whatever the right hand targets at that moment.
		_Right.target.SendMessage("FireDekopin");
	}

	// ---------------- 痙攣 ----------------

	public void StartKeiren()
	{
		_Keirening = true;
		_NextPulseTime = Time.time;
	}

	public void StopKeiren()
	{
		_Keirening = false;
	}

	// ---------------- なでなで ----------------

	public void StartNaderi()
	{
		_Naderi = true;
		_NaderiStart = Time.time;
	}

	public void StopNaderi()
	{
		_Naderi = false;
	}

	float NaderiPhase()
	{
		// One full cycle every _NaderiCycle seconds: with 0.6, 0.15 s in gives π/2.
		return (Time.time - _NaderiStart) * 2f * Mathf.PI / _NaderiCycle;
	}

	// なでる手の今の向き: 右へ 1、左へ -1、なでていなければ 0
	public float GetNaderiDir()
	{
		if(!_Naderi) return 0f;
		// The cosine is the sign of the sway's velocity, so this is 1 while the hand is moving
		// right.
		return Mathf.Cos(NaderiPhase()) >= 0f ? 1f : -1f;
	}

	// ---------------- ひねり ----------------

	public void ResetSpin()
	{
		_SpinFrom = _SpinTo = 0f;
		_SpinTime = 0f;
	}

	// from 度から to 度まで time 秒で手首をひねる
	public void SetAddSpin(float from, float to, float time)
	{
		_SpinFrom = from;
		_SpinTo = to;
		_SpinStart = Time.time;
		_SpinTime = time;
	}

	float GetSpin()
	{
		// With no duration the twist holds at _SpinTo, which ResetSpin makes 0.
		if(_SpinTime <= 0f) return _SpinTo;
		// Mathf.Lerp clamps, so SetAddSpin(0, 90, 0.5) gives 45 at 0.25 s and stays at 90 after
		// 0.5 s.
		return Mathf.Lerp(_SpinFrom, _SpinTo, (Time.time - _SpinStart) / _SpinTime);
	}
}
