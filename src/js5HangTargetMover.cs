/*
 * Drives the player's hand against JS targets and held objects. Start registers CommandBranch for
 * many keys and the left mouse button. CommandBranch routes each event to lifting, the flick
 * release, JS commands, object commands or the pie menu. MoveToTarget stores a target, speeds and
 * callbacks, and Update calls MovingAction each frame. Attach methods (JoinJS, LiftUpJS, PickUpJS,
 * PickupObject) and their release counterparts (SeparateJS, PutDownJS, ReleaseObject) share
 * _HandsType, _TargetRoot, _TargetJSRigidBody, _Joint, World.HandedJS and the input locks. Each
 * attach sets these and the matching release must undo them.
 */
using UnityEngine;
using System;
using System.Collections;

public partial class js5HangTargetMover : MonoBehaviour
{
	/// <summary>
	/// Cached in Start.
	/// </summary>
	Transform _transform;
	Rigidbody _rigidbody;
	js5World _World;
	js5PlayerSensor _Sensor;
	// ==================== Basic ============================

	[SerializeField]
	GameObject _Home;
	[SerializeField]
	HandScript _Hands;
	/// <summary>
	/// Forwards to the hand's twitch settings; cxDekopinEnd waits on its pulseTime.
	/// </summary>
	HandScript.Keiren _Keiren { get { return _Hands._Keiren; } }	// 手の痙攣(デコピンのため)の設定
	[SerializeField]
	js5Sound _Sound;
	[SerializeField]
	float _ChaseDelay = 0.1f;

	// ==================== MoveTo用 ============================
	[SerializeField]
	MoverStat _MoveStat;
	[SerializeField]
	GameObject _TargetGO;
	/// <summary>
	/// When not null, CommandBranch treats the hand as holding a JS and routes keys to
	/// OperateJSCommand.
	/// </summary>
	Rigidbody _TargetJSRigidBody;
	[SerializeField]
	js5Root _TargetRoot;
	float _ToSpeed;
	float _BackSpeed;
	float _BeforeWait;
	float _AfterWait;
	float _MoveWaitTime;
	/// <summary>
	/// MoveToTarget substitutes ActionNull for a null argument, so after that call this is not
	/// null.
	/// </summary>
	Func<bool> _ActionArrived;
	Action _ActionTerminated;
	Vector3 _NoChasePosition;
	bool _ChaseTarget;

	// ==================== Rigidbody用 ============================
	CharacterJoint _Joint;

	// ==================== ここから、Keydown =============================	
	[SerializeField]
	HandsType _HandsType; 

	// ==================== Dekopin用 ============================
	int _DekopinStep;
	/// <summary>
	/// DekopinJS does nothing for the current step while Time.time is at or below this value.
	/// </summary>
	float _NextDekopinTime = 0;
	bool _DekopinStandby;
	[SerializeField]
	string[] _parts = new string[]{"shin.L","shin.R","forearm.L","forearm.R","EarPickerL","EarPickerR","HairPicker"};
	[SerializeField]
	string[] _visibleParts = new string[]{"shin.L","shin.R","forearm.L","forearm.R","earTop.L","earTop.R","back_hair04.L"};
	/// <summary>
	/// 0–6, as produced by GetPartIdx.
	/// </summary>
	[SerializeField]
	int _partNo;
	js5Root _DekopinTargetRoot;
	bool _DekopinFire;

	/// <summary>
	/// MoveToTarget sets this to 1.5 s after the request.
	/// </summary>
	float _ActionTimeout;
	// ==================== Punch用 ============================

	Quaternion _InitRotation;
	js5PlayerInput _Input;
	UnityStandardAssets.Characters.FirstPerson.FirstPersonController _FPSC;
	[SerializeField]
	js5HUDPanel _HUDPanel;
	[SerializeField]
	Sprite[] _MenuImage;
	int _SelectedIdx;
	bool _PieMenuOpen;
	bool _PluckHairFront;
	bool _PluckHairBack;
	bool _NaderiHead;
	bool _SpinHead;
	/// <summary>
	/// Update turns the player sensor's collision check on once this time passes, then sets it to
	/// infinity. ThrowObject pushes it to 1 s after a throw.
	/// </summary>
	float _NextSensorActiveTime = 2.0f;
	js5ObjectPositioner _HoldObjectPositioner;
	/// <summary>
	/// 0 to 1, filled by Update at 1 per second while the gage runs.
	/// </summary>
	float _PowerGageLevel;
	bool _PowerGageStart;
	bool _PositionHome;
	// ==================== パワーゲージ ============================
	[SerializeField]
	GageScript _PowerGage;
	[SerializeField]
	GameObject _ThorwFirstPos;
	[SerializeField]
	GameObject _ThrowEndPos;
	[SerializeField]
	AnimationCurve _PowerCurve;
	// ==================== リフティング ============================
	bool _Lift = false;
	Transform _HomeTransform;
	Transform _EndTransform;
	[SerializeField]
	GameObject _HangUpperTarget;
	[SerializeField]
	GameObject _HairFrontDummy;
	[SerializeField]
	GameObject _HairBackDummy;
	[SerializeField]
	GameObject _RightHandObject;
	/// <summary>
	/// Bone whose parent the lift joint connects to.
	/// </summary>
	string _LiftPartName = "hipsLiftPoint";
	bool _SetLiftDangerMode = false;
	IEnumerator _PluckAnimation;
	IEnumerator _LiftingAnimation;
	bool _LiftDangerMode = false;
	IEnumerator _HangingAnimation;

	// =============================================================
	// ==================== ここからがJSの支配処理 ===============================

	public void ChaseDelayEnabled(bool sw)
	{
		// true gives a 0.1 s chase delay, false gives 1 s.
		if(sw)
			this._ChaseDelay = 0.1f;
		else
			this._ChaseDelay = 1f;
	}

	/// <summary>
	/// Releases whatever is held by replaying the release key through CommandBranch: E for pickup,
	/// Q for lift. Returns false when neither mode is active.
	/// </summary>
	public bool BreakJoint()
	{
		if(_HandsType == HandsType.pickup)
		{
			CommandBranch(js5PlayerInput.KeyType.down, KeyCode.E, _Input);
			return true;
		}
		if(_HandsType == HandsType.lift)
		{	
			CommandBranch(js5PlayerInput.KeyType.down, KeyCode.Q, _Input);
			return true;
		}

		return false;
	}

	/// <summary>
	/// With a bone rigidbody, that body is made kinematic and used directly. With null, a kinematic
	/// rigidbody and a CharacterJoint are added to _TargetGO and tied to the parent of the selected
	/// part's bone. All four limits are 0, so the joint allows no swing or twist.
	/// </summary>
	void JoinJS(Rigidbody rb)
	{
		_HandsType = HandsType.pickup;

		if(rb != null)
		{
			_TargetJSRigidBody = rb;
			_TargetJSRigidBody.isKinematic = true;
		}
		else
		{
			_TargetJSRigidBody = _TargetGO.AddComponent<Rigidbody>();
			_TargetJSRigidBody.isKinematic = true;
			
			_Joint = _TargetGO.AddComponent<CharacterJoint>();
			_Joint.connectedBody = _TargetRoot._Ghostbone.GetBoneParent(_parts[_partNo]).rigidbody;
			_Joint.axis = Vector3.right; 
			_Joint.swingAxis = Vector3.forward;
			var limitHelper = new SoftJointLimit {limit = 0f};
			_Joint.swing2Limit = _Joint.swing1Limit = _Joint.highTwistLimit = _Joint.lowTwistLimit =limitHelper;
		}

		// Parts 0–5 have a visible bone for the hand to follow; HairPicker at 6 does not.
		if(_partNo < 6)
		{
			_Hands.SetRightHandMoveTarget(_TargetRoot._Bone.GetBone(_visibleParts[_partNo]).go);

		}

		// 後ろ髪つかみの場合は頭の動きに合わせて髪の毛の付け根を引っ張る
		if(_parts[_partNo] == "HairPicker")
		{
			// The back-hair IK targets this mover, so the hair root follows the hand.
			_TargetRoot._Hair.SetBackHairIKTarget(this.gameObject, this.gameObject,true,false);
		}
		_TargetRoot._Hair.SetBackHairRootSpring(true);
		// Marks this root as held in the world.
		_World.HandedJS = _TargetRoot;

	}

	/// <summary>
	/// Undoes JoinJS and throws the JS using the squared speed of the held body.
	/// </summary>
	void SeparateJS()
	{
		_HandsType = HandsType.none;
		_World.HandedJS = null;

		// Squared speed is read before the body is made non-kinematic; cxThrowJS receives it along
		// with 10.
		var velo = _TargetJSRigidBody.velocity.sqrMagnitude;
		_TargetJSRigidBody.isKinematic = false;
		// Components created by JoinJS are destroyed. Otherwise the bone's own rigidbody stays,
		// now non-kinematic, and only the reference is dropped.
		if(_Joint != null)
		{
			Destroy(_Joint);
			Destroy(_TargetJSRigidBody);
			_Joint = null;
		}
		else
			_TargetJSRigidBody = null;

		_Hands.SetRightHandMoveTarget(this.gameObject);

		_TargetRoot._Ghost.SetFlying(false);

		StartCoroutine(cxThrowJS(_TargetRoot, velo, 10f));

		if(_parts[_partNo] == "HairPicker")	// 髪の毛ならリリースIK解除
		{
			_TargetRoot._Hair.SetBackHairIKTarget(null, null, false, true);
		}
		_TargetRoot._Hair.SetBackHairRootSpring(false);
		// Cleared after its last use; nothing later in this method may touch it.
		_TargetRoot = null;

		// キー制御解除
		_Input.UnsetPrimaryKeyCode(KeyCode.E);
		// Releases the E key and mouse locks set by PickUpJS.
		_Input.MouseLeftLock = false;
		_Input.MouseRightLock = false;

	}

	// =============================================================
	// ==================== ここから移動処理 ===============================


	public Vector3 GetTargetPosition()
	{
		return this._transform.position;
	}

	public Vector3 GetTargetVector(Vector3 direction)
	{
		// Only exact forward, up or right axes are mapped to this mover's axes; any other input
		// returns Vector3.zero.
		if(direction == Vector3.forward)
			return this._transform.forward;
		else if(direction == Vector3.up)
			return this._transform.up;
		else if(direction == Vector3.right)
			return this._transform.right;
		else
			return Vector3.zero;
	}

	/// <summary>
	/// Returns false for a null target or when a target is already set. Otherwise it stores the
	/// request and returns true. Speeds are clamped to 0..1, so 1.7 becomes 1, and the action times
	/// out 1.5 s later.
	/// </summary>
	public bool MoveToTarget(GameObject TargetGo, Quaternion addRotation, float toSpeed, float beforewait, bool chase, float afterwait, float backSpeed, Func<bool> actionArrived, Action actionTerminated = null)
	{
		if(TargetGo == null)
		{
			return false;
		}

		// すでにターゲットがある場合は動作終了
		if(this._TargetGO != null)
		{
			return false;
		}

		_TargetGO = TargetGo;

		// The root comes from the world's current JS, not from TargetGo.
		_TargetRoot = _World.GetCurrentJSRoot();

		this._ToSpeed = Mathf.Clamp01(toSpeed);
		this._BackSpeed = Mathf.Clamp01(backSpeed);
		this._BeforeWait = beforewait;
		this._AfterWait = afterwait;
		this._ChaseTarget = chase;

		if(actionArrived == null)
		{
			this._ActionArrived = ActionNull;

		}
		else
		{
			this._ActionArrived = actionArrived;
		}


		this._MoveStat = MoverStat.moveto;

		this._ActionTerminated = actionTerminated;

		this._ActionTimeout = Time.time + 1.5f;

		return true;
	}

	/// <summary>
	/// Default arrival action that reports completion at once.
	/// </summary>
	bool ActionNull()
	{
		return true;
	}

	// ==================== ここから抱え上げ処理 ===============================

	bool LiftUpJS()
	{
		// Without a root there is nothing to lift; returning true reports the action done.
		if(!_TargetRoot) 
		{
			return true;
		}

		// Lift mode: the JS becomes a flying ragdoll and is locked to a kinematic body on
		// _TargetGO.
		_HandsType = HandsType.lift;
		_TargetRoot.SetDeathType = js5Root.DeathType.normal;

		_TargetRoot._Ghost.Ragdoll(true, false);
		_TargetRoot._Ghost.SetFlying(true);

		// ターゲットを決めて繋ぐだけ

			_TargetJSRigidBody = _TargetGO.AddComponent<Rigidbody>();
			_TargetJSRigidBody.isKinematic = true;



		// Same zero-limit joint as in JoinJS, connected to the parent of hipsLiftPoint.
		_Joint = _TargetGO.AddComponent<CharacterJoint>();
		_Joint.connectedBody = _TargetRoot._Ghostbone.GetBoneParent(_LiftPartName).rigidbody;

		_Joint.axis = Vector3.right; 
		_Joint.swingAxis = Vector3.forward;
		var limitHelper = new SoftJointLimit {limit = 0f};
		_Joint.swing2Limit = _Joint.swing1Limit = _Joint.highTwistLimit = _Joint.lowTwistLimit =limitHelper;

		// Kept so the lift coroutine can be referenced later.
		_LiftingAnimation = czLift(_TargetRoot);
		StartCoroutine(_LiftingAnimation);

		_World.HandedJS = _TargetRoot;

		return true;
	}

	/// <summary>
	/// Undoes LiftUpJS. If nothing is attached, velo stays 1, and the throw uses the mover's
	/// current height.
	/// </summary>
	void PutDownJS()
	{
		_HandsType = HandsType.none;
		_World.HandedJS = null;

		float velo = 1f;
		if(_TargetJSRigidBody != null)
		{
			velo = _TargetJSRigidBody.velocity.sqrMagnitude;
			_TargetJSRigidBody.isKinematic = false;
			Destroy(_Joint);
			Destroy(_TargetJSRigidBody);
		}

		_Joint = null;

		_Hands.SetLeftHandMoveTarget(this.gameObject);

		_TargetRoot._Ghost.SetFlying(false);

		StartCoroutine(cxThrowJS(_TargetRoot, velo, this._transform.position.y));

	}

	// 髪抜きを(再)開始する。止めるのはStopPluckAnimation
	void StartPluckAnimation(js5Root root)
	{
		// Disables the spring of the hair being plucked, front or back per _PluckHairFront, then
		// starts that pluck coroutine.
		if(_PluckHairFront)
		{
			root._Hair.EnableFrontHairSpring(false);
			_PluckAnimation = czPluckHair(HairType.Front, root);
		}
		else
		{
			root._Hair.EnableBackHairSpring(false);
			_PluckAnimation = czPluckHair(HairType.Back, root);
		}
		StartCoroutine(_PluckAnimation);
	}

	// ==================== ここから拾い上げ処理 ===============================

	bool PickUpJS()
	{
		// No root means nothing to pick; true ends the action.
		if(!_TargetRoot) 
		{
			return true;
		}


		_TargetRoot.SetDeathType = js5Root.DeathType.normal;
		// E becomes the primary key and both mouse buttons are locked; SeparateJS releases them.
		_Input.SetPrimaryKeyCode(KeyCode.E);
		_Input.MouseLeftLock = true;
		_Input.MouseRightLock = true;

		_Hands.SetRightHandPose(HandScript.RHandPose.pick);

		_TargetRoot._Ghost.Ragdoll(true, false);
		_TargetRoot._Ghost.SetFlying(true);

		// Passes the grabbed bone's own rigidbody, so JoinJS builds a joint only if that is null.
		JoinJS(_TargetRoot._Ghostbone.GetBone(_parts[_partNo]).rigidbody);

		// Stored so the stroke/hang routine can be referenced later.
		_HangingAnimation = NadeNadeRoutine(_TargetRoot);
		StartCoroutine(_HangingAnimation);

		return true;
	}

	// ==================== ここからパンチ処理 ===============================

	bool PunchJS()
	{
		if(!_TargetRoot) 
		{
			return true;
		}


		_TargetRoot.SetDeathType = js5Root.DeathType.normal;

		_Sound.PlayEffect(0, js5SndMap.EffectMap.SE00_step,0.0f, 0.0f);

		// Left Ctrl and Left Alt pick special punches by coroutine name. A plain punch pushes the
		// head along the player's forward times 3 and sends the hand home over 0.4 s.
		if(Input.GetKey(KeyCode.LeftControl))
		{
			StartCoroutine ("PunchSpecialJS");
		}
		else if(Input.GetKey(KeyCode.LeftAlt))
		{
			StartCoroutine ("PunchSpecialJS2");
		}
		else
		{
			_TargetRoot._Ghost.AttackJS("head", _World.GetPlayer().transform.forward*3f, 5f, js5SndMap.VoiceMap.HY24_デホッ);
			_Hands.SetRightHandState(HandScript.HandState.home, 0.4f);

		}

		// Releases R as primary after any punch.
		_Input.UnsetPrimaryKeyCode(KeyCode.R);


		return true;
	}

	/// <summary>
	/// Strikes only when DekopinJS left a standby target that is not a ragdoll. The target is
	/// cleared either way, so each standby fires at most once.
	/// </summary>
	public void FireDekopin()
	{
		if(_DekopinTargetRoot != null && !_DekopinTargetRoot._Ghost.IsRagdoll())
		{
			_TargetRoot.SetDeathType = js5Root.DeathType.normal;

			_Sound.PlayEffect(0, js5SndMap.EffectMap.SE01_eat1,0.0f, 0.0f);
			_DekopinTargetRoot._Ghost.AttackJS("head", _Hands.GetForward()+Vector3.up, 5f, js5SndMap.VoiceMap.HY17_テスッe_弱);

			StartCoroutine(cxDekopinEnd(_DekopinTargetRoot));

			_World.GR_DekopinCnt ++;

		}

		_DekopinTargetRoot = null;
	}


	/// <summary>
	/// Waits the twitch pulse plus 0.1 s, then polls each frame until the flick state ends or the
	/// root ragdolls. If not ragdolled, it clears the look target with a 0.5–1.0 s delay.
	/// </summary>
	IEnumerator cxDekopinEnd(js5Root root)
	{
		yield return new WaitForSeconds(_Keiren.pulseTime+0.1f);

		while (!root._Ghost.IsRagdoll() && root._Ghost.IsDekopin())
		{
			yield return null;
		}

		if(!root._Ghost.IsRagdoll())
		{
			root._HLC.SetTarget(null, 0.5f, 0.5f + UnityEngine.Random.Range(0.0f,0.5f));
		}


	}



	/// <summary>
	/// Polled until it returns true. _DekopinFire, set by CommandBranch when G is released, ends
	/// the flick. If standby was reached, the target is armed for FireDekopin; otherwise the paused
	/// coroutine resumes and the hand goes home.
	/// </summary>
	bool DekopinJS()
	{
		

		if(!_TargetRoot) 
		{
			return true;
		}

		if(_DekopinFire)
		{
			_Hands.StopKeiren();

			if(!_TargetRoot._Ghost.IsRagdoll())
			{

				if(_DekopinStandby)
				{
					_DekopinTargetRoot = _TargetRoot;
					_Hands.SetRightHandPose(HandScript.RHandPose.dekopin03);

				}
				else
				{
					_TargetRoot.ResumeCurrentCo();

					_TargetRoot._HLC.SetTarget(null, 0.5f, 0.1f);

					_Hands.SetRightHandState(HandScript.HandState.home, 0.0f);
				}

			}
			else
			{
				_TargetRoot._HLC.SetTarget(null, 0.0f, 0.1f);
				_Hands.SetRightHandState(HandScript.HandState.home, 0.0f);
			}

			_DekopinStandby = false;
			_DekopinStep = 0;


			_Input.UnsetPrimaryKeyCode(KeyCode.G);

			return true;
		}

		// Gate between steps; returning false keeps polling.
		if( _NextDekopinTime >= Time.time) {return false;}

		// Timeline from step 1: step 2 about 0.5 s later pauses the root and raises the hand, and
		// step 3 about 1 s after that starts the twitch and enters standby. Step 4 only re-arms
		// the 1 s gate, so the flick holds until G is released.
		switch(_DekopinStep)
		{

		// 初回
		case 1:
				// タイミング制御
			_NextDekopinTime = Time.time + 0.5f;
			_DekopinStep = _DekopinStep + 1;
			break; 
		case 2:

			_TargetRoot.PauseCurrentCo();
			// Only a LiveStatValue of 0 with danger level no or low makes the JS look at the hand
			// and voice.
			if(_TargetRoot._Live.LiveStatValue == 0)
			{
				if(_TargetRoot._Think.DLevel == js5Think.JSDangerLegel.no || _TargetRoot._Think.DLevel == js5Think.JSDangerLegel.low)
				{
					_TargetRoot._HLC.SetTarget(this.gameObject, 0.0f, 0.1f);
					_TargetRoot._Sound.PlayVoice(js5SndMap.VoiceMap.TCA01_テチャq, 0.0f, 0.0f, false);
				}
			}

			_Hands.SetRightHandPose(HandScript.RHandPose.dekopin02);

			_NextDekopinTime = Time.time + 1.0f;
			_DekopinStep = _DekopinStep + 1;
			break;
		case 3:
			_Hands.StartKeiren();
			_DekopinStandby = true;
			_DekopinStep = _DekopinStep + 1;
			_NextDekopinTime = Time.time + 1.0f;
			break;
		case 4:

			_NextDekopinTime = Time.time + 1.0f;

		break; 

		// Any other step, including 0, resets the animation speed and ends the action.
		default:
			_TargetRoot._Anim.ResetSpeed();
			_Input.UnsetPrimaryKeyCode(KeyCode.G);
			return true;
		}



		return false;
	}
	// =============================================================
	// ==================== ここからがオブジェクトの移動関係 ===============================

	bool PickupObject()
	{

		// E and Space become primary keys and both mouse buttons lock until ReleaseObject.
		_Input.SetPrimaryKeyCode(KeyCode.E);
		_Input.SetPrimaryKeyCode(KeyCode.Space);
		_Input.MouseLeftLock = true;
		_Input.MouseRightLock = true;

		// Without a js5ObjectPositioner nothing is attached, but the method still returns true.
		_HoldObjectPositioner = _TargetGO.GetComponent<js5ObjectPositioner>();
		if(_HoldObjectPositioner != null)
		{
			_Hands.SetRightHandPose(_HoldObjectPositioner.PickupRHandPose);
			_HoldObjectPositioner.AttachObject(this.gameObject);
			_HoldObjectPositioner.PlayerKeeping = true;
		}

		return true;
	}

	/// <summary>
	/// Requires a held positioner; _HoldObjectPositioner is dereferenced without a check.
	/// </summary>
	void ReleaseObject()
	{
		_Input.UnsetPrimaryKeyCode(KeyCode.E);
		_Input.UnsetPrimaryKeyCode(KeyCode.Space);
		_Input.MouseLeftLock = false;
		_Input.MouseRightLock = false;

		_HoldObjectPositioner.PlayerKeeping = false;
		_HoldObjectPositioner.ReleaseObject();
		_HoldObjectPositioner = null;


	}

	bool ThrowObject()
	{

		if(_HoldObjectPositioner != null)
		{
			_Hands.SetRightHandPose(HandScript.RHandPose.release);

			_HoldObjectPositioner.PlayerKeeping = false;
			// Throw velocity is forward × curve(gage level) × 30; a curve value of 0.5 gives 15.
			// The gage resets and the sensor is re-enabled 1 s later.
			_HoldObjectPositioner.ReleaseObject(_transform.forward*_PowerCurve.Evaluate(_PowerGageLevel) * 30);
			_PowerGageLevel = 0;
			_HoldObjectPositioner = null;

			_NextSensorActiveTime = Time.time + 1.0f;
		}


		return true;
	}
				
	void ThrowAfterObject()
	{
		// Clears the moving points and sends the hand home over 0.5 s.
		this.SetMovingPoint(null, null);

		_Hands.SetRightHandState(HandScript.HandState.home, 0.5f);

	}

	// ==================== Start、Updateなど ===============================
	void Start()
	{
		_transform = transform;
		_rigidbody = GetComponent<Rigidbody>();

		// Requires a scene object named GameWorld carrying js5World and js5PlayerInput.
		_World = GameObject.Find("GameWorld").GetComponent<js5World>();

		_Sensor = _World.GetPlayer().GetComponentInChildren<js5PlayerSensor>();

		this.SetMovingPoint(null,null);
		this._FPSC = _World.GetPlayer().GetComponent<UnityStandardAssets.Characters.FirstPerson.FirstPersonController>();

		this._Input = GameObject.Find("GameWorld").GetComponent<js5PlayerInput>();
		// Every registered key goes to CommandBranch; the left mouse button is mapped to R by
		// MouseDown and MouseUp.
		this._Input.AddKeyDownMap(KeyCode.E, this.CommandBranch);
		this._Input.AddKeyDownMap(KeyCode.Space, this.CommandBranch);
		this._Input.AddKeyDownMap(KeyCode.R, this.CommandBranch);
		this._Input.AddMouseButtonEvent(js5PlayerInput.MouseBtn.left, this.MouseDown, this.MouseUp);
		this._Input.AddKeyDownMap(KeyCode.G, this.CommandBranch);
		this._Input.AddKeyDownMap(KeyCode.Q, this.CommandBranch);

		this._Input.AddKeyDownMap(KeyCode.Alpha2, this.CommandBranch);
		this._Input.AddKeyDownMap(KeyCode.Alpha3, this.CommandBranch);
		this._Input.AddKeyDownMap(KeyCode.Alpha4, this.CommandBranch);
		this._Input.AddKeyDownMap(KeyCode.Alpha5, this.CommandBranch);
		this._Input.AddKeyDownMap(KeyCode.Alpha6, this.CommandBranch);
		this._Input.AddKeyDownMap(KeyCode.Alpha7, this.CommandBranch);
		this._Input.AddKeyDownMap(KeyCode.T,this.CommandBranch);
		this._Input.AddKeyDownMap(KeyCode.N,this.CommandBranch);
		this._Input.AddKeyDownMap(KeyCode.Z,this.CommandBranch);
		this._Input.AddKeyDownMap(KeyCode.X,this.CommandBranch);
		this._Input.AddKeyDownMap(KeyCode.V,this.CommandBranch);
		this._Input.AddKeyDownMap(KeyCode.H,this.CommandBranch);
		this._Input.AddKeyDownMap(KeyCode.Y,this.CommandBranch);
		this._Input.AddKeyDownMap(KeyCode.J,this.CommandBranch);
		this._Input.AddKeyDownMap(KeyCode.L,this.CommandBranch);
		this._Input.AddKeyDownMap(KeyCode.P,this.CommandBranch);
		this._Input.AddKeyDownMap(KeyCode.F9,this.CommandBranch);

		this._Input.AddKeyDownMap(KeyCode.RightShift, this.CommandBranch);

		// Shows the icon for the current menu selection, index 0 at start.
		this._HUDPanel.SetSelectedIcon(0, this._MenuImage[_SelectedIdx]);


	}


	void MouseDown(int btn)
	{
		// Ignored while the cursor is unlocked. Left-button press and release become R down and
		// up.
		if(!_FPSC.GetCursorLock())
			return;

		if(btn == 0)	// left button
		{
			CommandBranch(js5PlayerInput.KeyType.down, KeyCode.R, _Input);
		}
 	
	}

	void MouseUp(int btn)
	{
		if(!_FPSC.GetCursorLock())
			return;

		if(btn == 0)
		{
			CommandBranch(js5PlayerInput.KeyType.up, KeyCode.R, _Input);
		}
	}

	void Update()
	{
		// Fills the gage while it is enabled and started; holding for 0.5 s gives 0.5. The first
		// fill while the mover is idle moves it to the throw start and end points once.
		if(this._PowerGage.GageEnabled && _PowerGageStart)
		{

			_PowerGageLevel = Mathf.Clamp01(_PowerGageLevel+Time.deltaTime);
			_PowerGage.SetColorGage(_PowerGageLevel,2.0f);



			if(!_PositionHome && this._MoveStat == MoverStat.none)
			{

				SetMovingPoint(_ThorwFirstPos.transform, _ThrowEndPos.transform);
				_PositionHome = true;
			}
		}


		// When MovingAction returns true, the sensor re-enable check waits for a later frame.
		if(MovingAction())
			return;
		if(_NextSensorActiveTime < Time.time)
		{
			_Sensor.CheckCollision = true;
			_NextSensorActiveTime = float.PositiveInfinity;
		}

	}

	// ==================== コマンド振り分け処理 ===============================

	void CommandBranch(js5PlayerInput.KeyType type, KeyCode key, js5PlayerInput input)
	{

		// リフティングはUpDownが別のファンクションなので先に割り込む
		if(_Lift)
		{
			// While lifting, every key goes to OperateLifting.
			OperateLifting(type, key);
			return;
		}

		// Releasing G during an active flick only sets the fire flag, which DekopinJS picks up.
		if(_DekopinStep > 0 && !_DekopinFire && type == js5PlayerInput.KeyType.up && key == KeyCode.G)
		{
			_DekopinFire = true;
			return;
		}

		// Routing order: a current or held JS first, then a current or held object. Only with
		// nothing held does E-down open the pie menu.
		if(!this._PieMenuOpen)
		{
			// JSを持ち上げたモードまたはロープにぶら下がっているモード。物体を持っていないときに限定。
			if((_World.GetCurrentJSGo() != null && _World.GetCurrentJSRoot() != null) || _TargetJSRigidBody != null)
			{
				OperateJSCommand(type, key);
				return;
			}

			// 物体モードの時は別の処理に対応させる
			else if(_World.GetCurrentObjectGO() != null || _HoldObjectPositioner != null)
			{
				OperateObjectCommand(type, key);
				return;
			}

			if(_HoldObjectPositioner == null && _TargetJSRigidBody == null && type == js5PlayerInput.KeyType.down && key == KeyCode.E)
			{
				this._HUDPanel.OpenPieMenu2(this._MenuImage, input);
				this._PieMenuOpen = true;
				return;
			}

		}
		else if(type == js5PlayerInput.KeyType.up && key == KeyCode.E)
		{
			// Releasing E closes the menu, stores the chosen index and updates the icon.
			this._SelectedIdx = this._HUDPanel.ClosePieMenu2(input);
			this._HUDPanel.SetSelectedIcon(0, this._MenuImage[_SelectedIdx]);
			this._PieMenuOpen = false;
		}
	}

	int GetPartIdx ()
	{
		// Maps the pie selection to a _parts index. Selection 1 gives HairPicker only if back hair
		// exists. Other unlisted selections, or 1 without back hair, pick randomly from 0–6, or
		// from 0–5 when HairBack is 0, so HairPicker needs back hair.
		int hairBack = this._World.GetCurrentJSRoot()._Live.HairBack;
		switch (this._SelectedIdx)
		{
		case 1:
			if(hairBack > 0)
				return 6;
			break;
		case 2:
			return 4;
		case 3:
			return 2;
		case 4:
			return 0;
		case 6:
			return 1;
		case 7:
			return 3;
		case 8:
			return 5;
		}
		return UnityEngine.Random.Range(0, hairBack != 0 ? 7 : 6);
	}
}
