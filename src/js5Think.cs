/*
 * Runs one character's decision making each frame. Update forwards to JSMainLoop, which runs on
 * alternate frames and walks a fixed priority list: Daruma, zero hit points, ragdoll,
 * DoBenkiAction, DangerBehavior, balcony, CheckCallMe, any running coroutine, then food, UnkoLoop,
 * LoveAppeal, toys and sleep. The first item that claims the frame records itself in Mode and
 * returns. When nothing claims it and the agent has arrived, it either starts a random pose
 * coroutine or picks a random walk goal through SetMoveTargetRandom, GetMoveTargetDistination and
 * SetMoveTarget, which all share the detached moveMarker. The facial expression is recomputed from
 * hit points and happiness on each run that reaches that step, and the object lists are pruned one
 * per run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
 
public partial class js5Think : MonoBehaviour {

	/// <summary>
	/// Cached in Start; every subsystem (animation, agent, live stats, world, sound) is reached
	/// through it, so none of these methods work before Start has run.
	/// </summary>
	private js5Root _root;

	public GameObject moveMarker;	// 移動先指定用マーカー

	/// <summary>
	/// Counts down once per SetMoveTargetRandom call; when it reaches zero, _Waking flips and a new
	/// run length is drawn.
	/// </summary>
	private int 		_ContinuousMoving;
	private bool		_Waking;
	/// <summary>
	/// Time of the last accepted SetMoveTarget; non-immediate requests within 0.1 s of it are
	/// refused.
	/// </summary>
	private float		_LastMovingRequest = 0.0f;
	private Vector3		_LastMovingTargetPos = new Vector3(999.0f, 999.0f, 999.0f);
	private float		_LastMovingSpeed = 1.0f;
	private float		_LastStopping = 0.1f;

	[SerializeField]
	private bool _ExecMainLoop = true;



	public GameObject MoveMaker {
		get{ return moveMarker; }
	}

	/// <summary>
	/// Moves the shared world-space marker and returns its transform; SetMoveTarget hands that same
	/// transform to the agent as its goal.
	/// </summary>
	public Transform SetMoveMarker(Vector3 point)
	{
		moveMarker.transform.position = point;
		
		return moveMarker.transform;
	}

	/// <summary>
	/// Returns false without moving when the agent can't walk, Daruma is set, the animator is not
	/// yet in rig|Moving, or the 0.1 s throttle applies. On success it stores the request, moves
	/// the marker, scales the speed by size and starts the agent.
	/// </summary>
	public bool SetMoveTarget(Vector3 targetPos, float speed, bool immediate = false, bool hlcReset = true, float stopping = 0.1f)
	{
		if(_root._AIC.CanWalking() == false)
			return false;

		if(_root._Live.Daruma == true)
			return false;

		// The first call only requests the transition and fails; later calls still fail until the
		// animator actually reports rig|Moving, so callers must retry on later runs.
		if(_root._Anim.GetCurrentRegistStateName() != "rig|Moving") {
			_root._Anim.MakeTransition("rig|Moving", 0, null);
			return false;
		}

		if(_root._Anim.GetCurrentStateName() != "rig|Moving")
			return false;

		// immediate skips this throttle; e.g. a request at t=3.05 after one at t=3.00 is refused
		// unless immediate is true.
		if(_LastMovingRequest + 0.1f > Time.time && immediate == false)
			return false;

		_LastMovingTargetPos = targetPos;
		_LastMovingSpeed = speed;
		_LastStopping = stopping;
		_LastMovingRequest = Time.time;

		SetMoveMarker(targetPos);

		// When hlcReset is true, the current HLC target is cleared with the same arguments
		// CancelAllDoing uses.
		if(hlcReset == true)
			_root._HLC.SetTarget(null, 0.0f, 0.1f);

		// Worked values for speed 0.8: size L gives 0.92, XL gives 1.04, and any size not matched
		// here gives 0.56.
		float setSpeed;
		if(_root._Live.Size == 1)
			setSpeed = speed * 1.0f;
		else if(_root._Live.Size == js5LiveMgr.TargetSize.L)
			setSpeed = speed * 1.15f;
		else if(_root._Live.Size == js5LiveMgr.TargetSize.XL)
			setSpeed = speed * 1.3f;
		else
			setSpeed = speed * 0.7f;

		_root._AIC.SetAgentSpeed(setSpeed);
		_root._AIC.SetStoppingDistance(stopping);
		_root._AIC.SetTarget(moveMarker.transform);
		 
		return true;
	}

	/// <summary>
	/// Picks a random goal near the character, chooses a stopping distance and a speed cap from the
	/// room and the distance, then starts the walk with immediate=true so the throttle is bypassed;
	/// it can still fail on the animation checks.
	/// </summary>
	public bool SetMoveTargetRandom()
	{

		js5World.GameField gf = _root._World.GetField(_root._transform.position);
		SetMoveMarker(GetMoveTargetDistination(gf));

		bool inRoom = false;

		// The stopping distance is 0.2 in FLOOR_BASE and 0.1 elsewhere.
		if(gf.name == "FLOOR_BASE")
			inRoom = true;

		// Despite its name, this value is only used as the upper clamp of the walking speed. It
		// grows with squared distance: a goal 2 m away gives 4, which is ≥ 2.25 and < 6.25, so the
		// cap is 0.85; under 1 m it stays 0.5.
		float maxStopping = 0.5f;
		float stopping = inRoom == true ? 0.2f : 0.1f;

		float dist = (moveMarker.transform.position - _root._transform.position).sqrMagnitude;
		if(dist >= 2.5f * 2.5f)
			maxStopping = 1.2f;
		else if(dist >= 1.5f * 1.5f)
			maxStopping = 0.85f;
		else if(dist >= 1.0f)
			maxStopping = 0.65f;

		// 続けて歩く
		_ContinuousMoving--;
		// Alternates between runs of _Waking true and false.
		if(_ContinuousMoving <= 0) {
			_Waking = !_Waking;
			// Random.Range with ints excludes the maximum, so a _Waking run lasts 1–5 calls and
			// the other kind lasts 1–2.
			_ContinuousMoving = ( _Waking == true ? Random.Range(1, 6) : Random.Range(1, 3) );
		}

//		正確はランダム
		float DevPersonality = 0.0f;
		// Each behaviour type maps PersonalityValue onto its own offset range; types not listed
		// keep an offset of 0.
		if(_root._Live.JSBEhav == js5LiveMgr.JSBehavType.優良)
			DevPersonality = Mathf.Lerp(0.5f, 0.8f, _root._Live.PersonalityValue);
		if(_root._Live.JSBEhav == js5LiveMgr.JSBehavType.普通)
			DevPersonality = Mathf.Lerp(-0.1f, 0.1f, _root._Live.PersonalityValue);
		if(_root._Live.JSBEhav == js5LiveMgr.JSBehavType.糞蟲)
			DevPersonality = Mathf.Lerp(0.0f, 1.0f, _root._Live.PersonalityValue);

		// Example: 糞蟲 with PersonalityValue 0.5 gives an offset of 0.5; when _Waking is false, 1.5
		// is clamped to the 0.85 cap of a 2 m goal.
		float speed;
		if(_Waking == true)
			speed = Mathf.Clamp(0.5f + DevPersonality, 0.4f, maxStopping);
		else
			speed = Mathf.Clamp(1.0f + DevPersonality, 0.5f, maxStopping);

		return SetMoveTarget(moveMarker.transform.position, speed, true, true, stopping);
	}

	/// <summary>
	/// Builds a point in the XZ plane around the character and lets the world pull it back inside
	/// the field; the returned y is 0.
	/// </summary>
	private Vector3 GetMoveTargetDistination(js5World.GameField gf)
	{
		Vector2 basePoint = new Vector2(_root._transform.position.x, _root._transform.position.z);

		Vector2 moveDistination = Random.insideUnitCircle;

		int aboutFace = -1;
		// Random.Range(0,10) yields 0–9, so 7 of 10 picks keep the goal in the forward half and
		// the rest in the rear half.
		if(Random.Range(0, 10) < 7)
			aboutFace = 1;

		Vector2 facingZ = new Vector2(_root._transform.forward.x, _root._transform.forward.z);

		// Mirrors the random direction when it lies on the wrong side of the facing; a zero vector
		// gives a dot of 0 and is never flipped.
		if((aboutFace == 1) && ((Vector2.Dot(facingZ.normalized, moveDistination.normalized)) < 0.0f))
			moveDistination = -moveDistination;

		if((aboutFace == -1) && ((Vector2.Dot(facingZ.normalized, moveDistination.normalized)) > 0.0f))
			moveDistination = -moveDistination;
		

		// Example: maxRange 1, a circle sample of (0.5, 0) and a factor of 2 put the goal 1 m from
		// the character.
		moveDistination = basePoint + moveDistination * gf.maxRange * Random.Range(1.0f, 3.0f);

		// 限界を超えていたらワールドに修正してもらう
		return _root._World.FixOutOfArea(gf.name, new Vector3(moveDistination.x, 0, moveDistination.y));

	}

	////////////////////////////////////////////////////////////////////////

	public enum Walk_Mode {
		stop = 0,
		sloooow,
		slow,
		normal,
		fast
	}

	///////////////////////////////////////////////////////////

	/// 思考実行モード

	public enum ThinkMode {
		/// <summary>
		/// Explicit numbers restart the count: EventSomeone is 51, Walking 101, and each later
		/// member continues from 100.
		/// </summary>
		stop = 0,		// 思考停止
		walk,			// 歩く
		sleep,			// 寝る
		eat,			// 飯食う
		wash,			// 糞まみれは風呂
		runAway,		// 走って逃げる
		putIn,			// 安全な場所に逃げる
		welcome,		// 持ち上げ
		gather,			// あつまれ
		follow,			// ついて来い
		drop,			// 見送り
		voiceLessson = 20,	// 発声練習コマンド
		Drag = 21,		// 引きずりコマンド

		EventStay = 50,		// JS常駐思考
		EventSomeone,		// 特定の物体に対するイベント思考
		debugAddFriend = 80,	// デバッグ専用
		hitWall = 99,		// デバッグ専用
		PreWalking = 100,	// 次の行動を選択中
		Walking,
		Scared,
		inBalcony,

		atSleep,			// 寝室　寝てる
		byeSleep,			// 寝室　起きる
		inBenki,			// ベンキコンタミネーション
		eatFood,			// ツインテール
		doUnko,				// 糞してる
		doFlip,				// 馬鹿な真似をしている
		fallRoom,			// 部屋に強制
		ChaseFood,			// 餌追跡
		Caring,				// 看病中
		sayonara,			// 蛇足画像
		ragdoll,			// やられメーション
		Dead,				// 蛇足後復活できない死亡状態
		Callme,				// 呼ばれて傾聴中
		danger,				// 充退避
		loveApp,			// 挨拶
		restAppeal,			// 挨拶後落ち着き中
		Posing,				// ランダムポーズ
		playToy,
		pick_up				// 持ち上げられている

	};



#region inspecter参照用
	/// <summary>
	/// Shares _Mode with the ragdoll branch of JSMainLoop, which writes the field directly with the
	/// same effect.
	/// </summary>
	public ThinkMode Mode {
		set{ _Mode = value; }
		get{ return _Mode; }
	}

	/// <summary>
	/// The near sensor takes priority; wide is reported only when no near object is set.
	/// </summary>
	public NingensensorZone CheckNingen()
	{
		if(_NingenSensor != null)
			return NingensensorZone.near;

		if(_NingenSensorWide != null)
			return NingensensorZone.wide;

		return NingensensorZone.none;
	}

	/// <summary>
	/// Releases the locked positioner, stops animation and agent, resets arm type and head
	/// rotation, then forgets the lock target.
	/// </summary>
	public void CancelAllDoing()
	{
		// UnityEngine.Object's bool conversion is also false for a destroyed object, so a
		// destroyed positioner is skipped.
		if(_LockTargetPositioner) {
			_LockTargetPositioner.DelTargetAim();
			_LockTargetPositioner.ReleaseOwner(_root._go);
			// The held object is released only when _CatchObject says this character is holding
			// it.
			if(_CatchObject == true)
				_LockTargetPositioner.ReleaseObject();
		}

		_root._HLC.SetTarget(null, 0.0f, 0.1f);
		_root._Anim.Stop();
		_root._AIC.AgentStop();
		_root._Anim.SetInt("UdeType", 0);
		_root._BC.ReturnToRotation("head", 0.1f, "neck");
		// Must come last: the release calls above need the references that this clears.
		ClearLockTarget();
	}

	[SerializeField]
	private ThinkMode _Mode = ThinkMode.stop;	// ここに終了時に戻る

	[SerializeField]
	private bool		_InBalcony = false;
	[SerializeField]
	private bool _IntoRoomAppeal = false;
	[SerializeField]
	private bool _SassiDash = false;
	[SerializeField]
	private GameObject _ExitPoint;
	[SerializeField]
	private GameObject[] _LinkPoints;
	
	[SerializeField]
	private int		_AppealStep = 0;


	private Benki.BenkiStep _BenkiStep;
	private Benki.BenkiStep _MyBenkiStep;
	private float _BenkiActionTime;
	private bool _DoBenkiAction;
	private Vector3 _BenkiFallPos;

	[SerializeField]
	private GameObject	_Ningen;
	[SerializeField]
	private GameObject	_NingenSensor;
	[SerializeField]
	private GameObject	_NingenSensorWide;

	[SerializeField]
	private bool 		_Calling;


	private JSDangerLegel	_DLevel;// 危険度レベルに応じて逃走値補正

	[SerializeField]
	private bool 	_DangerMode;
	private int		_DengerBehaviorCoroutine;
	private bool	_DangerScream;
	private bool	_BeforeRagdoll;
	private bool	_KonpeitoReset;


	private float _WallHitTime;
	private int _WallHitCnt;


	private SayonaraStep _SayonaraStep;
	private bool _StartSayonaraAction;
	private bool _CatchObject;
	private bool _ReservedFood;

	// ゲーム演出用

	private float 		_NextAppealTime;
	private bool		_RunningLoveAppeal;
	private bool		_AppealForFood;
	private CapsuleCollider _CapColl;

	[SerializeField]
	private GameObject 	_LockTargetObject;
	[SerializeField]
	private js5ObjectPositioner _LockTargetPositioner;
	[SerializeField]
	private js5ItemObject _LockTargetIO;
	[SerializeField]
	private ToyController _ToyController;

	private bool			_ReservedToy;
	private PlayToyMode	_PlayToyMode;
	private bool		_KeepToy;
	private bool		_WaitForAnimationEvent;
	private GameObject	_KeepTarget;
	private IEnumerator _ThrowToy;
	private bool		_BallShot;
	private bool		_CatchToy;

	private ToyReleaseType	_ReleaseType;
	private float			_ReleasePower;
	private const float		SoloPlayDistance = 1.5f;	// 同じ種類のおもちゃをキープする距離
	private bool			_ActionEvent;

	// さよなら演出用
	private float			_JustAlpha;
	[SerializeField]
	private SkinnedMeshRenderer	_eSkinmesh;
	private bool			CatchFoodAtAwake;
	private bool			_RunningToyPlaying;
	private bool			_RunningKaechitee;





	// アニメーション命令用
	private bool _RandomPoseEvent;
	
	private const bool LOG_VIEW = false;

#endregion

	private float _NextExecMainLoop = 0;
	/// <summary>
	/// Time after which the next idle voice may play; it is rescheduled 1–5 s ahead.
	/// </summary>
	private float _NextRandomVoice = 0;


	/// <summary>
	/// Frame counter driving the alternate-frame gating and the _NavMeshWaitCnt wait.
	/// </summary>
	private int _FrameCnt;
	/// <summary>
	/// Index of the list ListCleanup prunes next, cycling 0–5.
	/// </summary>
	private int _LoopTerm;



	// 好みのオブジェクトかどうかチェックするリストとか
	[SerializeField]
	private List<GameObject> _Food = new List<GameObject>();
	[SerializeField]
	private List<GameObject> _Konpeito = new List<GameObject>();
	[SerializeField]
	private List<GameObject> _Unko = new List<GameObject>();
	[SerializeField]
	private List<GameObject> _Otomodachi = new List<GameObject>();
	[SerializeField]
	private List<GameObject> _Toys = new List<GameObject>();
	[SerializeField]
	private List<GameObject> _ColOtomodachi = new List<GameObject>();


	/// <summary>
	/// Only drops the references; nothing is released, so CancelAllDoing must be used when the
	/// positioner still holds this character.
	/// </summary>
	private void ClearLockTarget()
	{
		_MyTargetType = MyTargetType.none;
		_LockTargetObject = null;
		_LockTargetIO = null;
		_LockTargetPositioner = null;
		_ToyController = null;
	}

	[SerializeField]
	private MyTargetType		_MyTargetType;

	/// <summary>
	/// _NavMeshWaitCnt holds the arrival check until _FrameCnt reaches it; _MoveTargetWait marks a
	/// failed random walk so the next arrival retries walking instead of posing.
	/// </summary>
	private int _NavMeshWaitCnt;
	private bool _MoveTargetWait;

	// ランダムな動作用
	private string[] _RandomPose = new string[7] {
	"rig|Loop",
	"rig|KyoroKyoro",
	"rig|idle002",
	"rig|idle003",
	"rig|idle004",
	"rig|Techu003",
	"rig|Osuwari"
	};

	/// <summary>
	/// Separate timers for the dead-friend checks: index 0 for _Otomodachi, index 1 for
	/// _ColOtomodachi.
	/// </summary>
	private float[] _NextSlowAPI = new float[2]{0, 0};
	
	private void Start() {
		_root = GetComponent<js5Root>();
		_CapColl = GetComponent<CapsuleCollider>();

		// Unparenting keeps the marker fixed in world space instead of carrying it along with the
		// character.
		moveMarker.transform.parent = null;
		// Seeding from JSID staggers which list each character prunes on a given run.
		_LoopTerm = _root._Live.JSID % 4;


		_ExitPoint = GameObject.Find("amzDrop_03");
		// The serialized _LinkPoints array must already hold at least three elements, or these
		// assignments throw.
		_LinkPoints[0] = GameObject.Find("Bal_OML01");
		_LinkPoints[1] = GameObject.Find("Bal_OML02");
		_LinkPoints[2] = GameObject.Find("Bal_OML03");
	}
	
	private void Update() {
		// While RootPause is set, no thinking happens at all.
		if(_root.RootPause == true)
			return;

		JSMainLoop();
	}

	private void JSMainLoop()
	{

		_FrameCnt++;
		// Runs on every other frame: a character with an even JSID returns on even counts and runs
		// on odd ones, so half the characters think on each frame.
		if((_FrameCnt % 2) == (_root._Live.JSID % 2))
			return;

		if(_root._Live.LiveStatValue == js5LiveMgr.LiveStat.freeze)
			return;

		if(_root._Live.LiveStatValue == js5LiveMgr.LiveStat.dead)
			return;

		// Repeated on every run while Daruma holds, including the transition request.
		if(_root._Live.Daruma == true) {
			DangerBehavior();
			Mode = ThinkMode.danger;
			_root._Anim.MakeTransition("OsuwariCatchKeep", 0, null);
			return;
		}


		// HPが0以下になったら死亡
		if(_root._Live.HitPoints <= 0) {
			// Zero or negative hit points lock Mode to Dead on every run.
			SayonaraAction();
			Mode = ThinkMode.Dead;
			return;
		}

#region 共通データ更新

		ListCleanup();

		// For non-優良 characters above 200 this fires on every run, and the loop carries on
		// deciding afterwards.
		if(_root._Live.JSBEhav != js5LiveMgr.JSBehavType.優良 && _root._Live.UnkoTankValue > 200.0f)
		{
			_root._UM.OmoraFire();
		}


#endregion

#region ラグドール中

		// Ragdoll short-circuits everything below it until the ragdoll ends.
		if(_root._Ghost.IsRagdoll() == true) {
			_Mode = ThinkMode.ragdoll;
			return;
		}

#endregion

#region ベンキ中

		if(DoBenkiAction() == true) {
			Mode = ThinkMode.inBenki;
			return;
		}

#endregion

		// DangerBehavior is evaluated before sameArea, so it runs on every pass even when the
		// player is in another room; only the Mode change requires the same room.
		js5World.GameField area = _root._Live.GetMyField();
		bool sameArea = _root._World.IsPlayerSameRoom(area);


#region 危険度チェック

		// 自分のFieldと危険エレメントのFieldが同一ならばチェックする

		if(DangerBehavior() == true && sameArea == true )
		{
			Mode = ThinkMode.danger;
			return;

		}

#endregion


		// Balcony handling comes before CheckCallMe, so a character on the balcony never reaches
		// that check.
		if (CheckBalcony(area, sameArea)) {
			Mode = ThinkMode.inBalcony;
			return;
		}

#region 呼ばれたかどうかチェック

		if(CheckCallMe() == true) {
			Mode = ThinkMode.Callme;
			return;
		}

#endregion

#region バルコニー演出 or 帽子置き演出中
		// While a root coroutine runs, no new decision is made. If the player has left ROOM, a
		// love appeal or a playerCatch toy game is stopped so the next run can decide again.
		if(_root.IsRunningCoID() >= 0) {

			if(_root._World.PlayerArea != "ROOM") {

				if(Mode == ThinkMode.loveApp)
					_root.StopCo(_root.IsRunningCoID());

				if(Mode == ThinkMode.playToy && _PlayToyMode == PlayToyMode.playerCatch)
					_root.StopCo(_root.IsRunningCoID());

			}

			return;
		}

#endregion

#region 状態で思考内容決定（呼ばれた処理の中でやるモンもあり

		SetEmotionByStatus();

#endregion


#region 小さくなる飴がなくなったら元に戻す

//		なんかチェックないと戻らない気がしたので付けた
		if(_KonpeitoReset == true) {
			// まだ小アメあったらリターン
			if(FoodLoop(false) == true)
				return;	// 食いに行く

			// Cleared only once FoodLoop finds nothing to pursue.
			_KonpeitoReset = false;

		}

#endregion

#region おもちゃを使ったコンビネーション

		// 優良 checks UnkoLoop first with the lower limit of 80; the other types check it last with
		// a limit of 100.
		if(_root._Live.JSBEhav == js5LiveMgr.JSBehavType.優良) {

			if(UnkoLoop(80.0f) == true)
				return;

			if(FoodLoop(false) == true)
				return;

			if(LoveAppeal() == true) {
				Mode = ThinkMode.loveApp;
				return;
			}

			if(TakeToyAction(false) == true) {
				Mode = ThinkMode.playToy;
				return;
			}

		} else {

			if(FoodLoop(false) == true)
				return;

			if(LoveAppeal() == true) {
				Mode = ThinkMode.loveApp;
				return;
			}

			if(TakeToyAction(false) == true) {
				Mode = ThinkMode.playToy;
				return;
			}
			
			if(UnkoLoop(100.0f) == true)
				return;

		}

#endregion

#region 眠くなったら寝る

		// Tired at or above 100 puts the character to sleep ahead of any walking.
		if(_root._Live.Tired >= 100.0f) {
			Mode = ThinkMode.atSleep;
			SleepAction();
			return;
		}


#endregion

#region 移動先が決まってたら待つ

		// Keeps the arrival check off until _FrameCnt reaches the mark set when a walk started.
		if(_FrameCnt < _NavMeshWaitCnt)
			return;
#endregion





		// 移動先を決める
		if(_root._AIC.IsArrived() == true) {

			// 7 of the 17 values choose a pose; the rest fall through to walking.
			int select = Random.Range(0, _RandomPose.Length + 10);

			// After a failed walk request, posing is skipped so that walking is retried.
			if(select < _RandomPose.Length && _MoveTargetWait == false) {
				_root._AIC.AgentStop();
				Mode = ThinkMode.Posing;
				_root._HLC.SetTarget(null, 0.0f, 0.1f);
				// RandomPosingRollback clears _RandomPoseEvent when the coroutine is stopped or
				// finishes.
				_root.StartCo(cxRandomPosing(select), RandomPosingRollback);
				return;
			}


			Mode = ThinkMode.PreWalking;

			// Fails mostly on the animation checks in SetMoveTarget; Mode is left at PreWalking.
			if(SetMoveTargetRandom() == false) {
				_MoveTargetWait = true;
				return;
			}

			Mode = ThinkMode.Walking;
			_MoveTargetWait = false;
			// Arms the wait for the next frame mark.
			_NavMeshWaitCnt = _FrameCnt + 2;
			return;
		} else {

#region 歩いていたら
			// 歩いてて何かに当たったら
			if(WalkingCheckFriends() == true)
				return;

#endregion

		}


		// その他、デイリーランダムボイス？とか
		if(_NextRandomVoice < Time.time) {
			// The none entries are passed along with the voices.
			js5SndMap.VoiceMap[] voiceList = new js5SndMap.VoiceMap[] {
				js5SndMap.VoiceMap.none,
				js5SndMap.VoiceMap.C04_茶亜qu,
				js5SndMap.VoiceMap.TCA06_手っ茶ー,
				js5SndMap.VoiceMap.TCU02_テチュr_短,
				js5SndMap.VoiceMap.TCH05_手ちっ,
				js5SndMap.VoiceMap.none
			};
			_root._Sound.PlayVoiceRandom(voiceList);
			_NextRandomVoice = Time.time + Random.Range(1f, 5f);
		}

	}


	/// <summary>
	/// 精神状態に応じて顔を変える
	/// とりあえず表情だけ、目から血が出る処理とかは入れない
	/// </summary>
	private void SetEmotionByStatus()
	{
		// Adds an hit-point band (1–6) and a happiness band (−2 to 3), clamps the sum to 0–8 and
		// picks face and tears from it. Hit points above 200 or happiness outside −100..100 add
		// nothing; e.g. HP 120 (+4) and Happy 40 (+2) give 6, so 笑顔大.
		int status = 0; // 基準値
		// 一部ステータスが復活したので1,2,4,5はHP依存で計算します

		//	[HP][0-30]負債		ファビョ（泣きながら怒る表情やりたくないが仕方ない
		if(_root._Live.HitPoints >= 0.0f && _root._Live.HitPoints < 30.0f)
			status += 1;

		//	[HP][30-60]病気		憔悴
		if(_root._Live.HitPoints >= 30.0f && _root._Live.HitPoints < 60.0f)
			status += 2;

		//	[HP][60-100]病		微笑
		if(_root._Live.HitPoints >= 60.0f && _root._Live.HitPoints < 100.0f)
			status += 3;

		//	[HP][100-150]健康	笑顔
		if(_root._Live.HitPoints >= 100.0f && _root._Live.HitPoints < 150.0f)
			status += 4;


		//	[HP][150-180]快適—	凄く笑顔
		if(_root._Live.HitPoints >= 150.0f && _root._Live.HitPoints < 180.0f)
			status += 5;

		//	[HP][180-200(MAX)]完璧凄い快適	にっこにこ
		if(_root._Live.HitPoints >= 180.0f && _root._Live.HitPoints <= 200.0f)
			status += 6;



		//	[HAPPY][-100-50]キレ気味	不快
		if(_root._Live.Happy >= -100.0f && _root._Live.Happy < -50.0f)
			status += -2;
		
		//	[HAPPY][(-50)-(-1)]不快	不満
		if(_root._Live.Happy >= -50.0f && _root._Live.Happy < 0.0f)
			status += -1;
		
		//	[HAPPY][0-30]不満	すまし
		if(_root._Live.Happy >= 0.0f && _root._Live.Happy < 30.0f)
			status += 1;
		
		//	[HAPPY][30-60]やや快適	微笑
		if(_root._Live.Happy >= 30.0f && _root._Live.Happy < 60.0f)
			status += 2;
		
		//	[HAPPY][60-100(MAX)]快適	笑顔
		if(_root._Live.Happy >= 60.0f && _root._Live.Happy <= 100.0f)
			status += 3;

		// 加算後の状態に応じて状態を見直し

		// 弱っていて不快感が強いと弱弱になる
		if(_root._Live.HitPoints < 30.0f && _root._Live.Happy < 30.0f)
			if(_root._Live.JSBEhav != js5LiveMgr.JSBehavType.弱弱)
				_root._Live.JSBEhav = js5LiveMgr.JSBehavType.弱弱;

		// Recovery mirrors the rule above: once both values reach 30, 弱弱 becomes 優良.
		if(_root._Live.HitPoints >= 30.0f && _root._Live.Happy >= 30.0f)
			if(_root._Live.JSBEhav == js5LiveMgr.JSBehavType.弱弱)
				_root._Live.JSBEhav = js5LiveMgr.JSBehavType.優良;




		// やっぱ補正かけないと
		// 0が滅茶苦茶病気してて死ぬ寸前みたいにして
		// 8は健康かなあ

		switch(Mathf.Clamp(status, 0, 8)) {
			// Reached when the sum is 0 or less; e.g. HP 45 (+2) with Happy −70 (−2) gives 0 and
			// plain Namida, while HP under 30 gives MajiNamida.
			case 0:
				_root._Face.SetFaceType(js5Face.JsFacePreset.泣き);
				_root._Emotion.HohoAka(false);
				// 死ぬ寸前なら前向いて泣き顔、まだ生きてたら泣いて起こる
				if(_root._Live.HitPoints < 30.0f) {
					_root._Emotion.Namida(false);
					_root._Emotion.MajiNamida(true);
				} else {
					_root._Emotion.Namida(true);
					_root._Emotion.MajiNamida(false);
				}

				break;


			case 1:
				_root._Face.SetFaceType(js5Face.JsFacePreset.普通暗い);
				_root._Emotion.HohoAka(false);
				_root._Emotion.Namida(false);
				_root._Emotion.MajiNamida(false);
				break;
			case 2:
				_root._Face.SetFaceType(js5Face.JsFacePreset.普通);
				_root._Emotion.HohoAka(false);
				_root._Emotion.Namida(false);
				_root._Emotion.MajiNamida(false);
				break;
			case 3:
				_root._Face.SetFaceType(js5Face.JsFacePreset.普通明るい);
				_root._Emotion.HohoAka(false);
				_root._Emotion.Namida(false);
				_root._Emotion.MajiNamida(false);
				break;
			case 4:
				_root._Face.SetFaceType(js5Face.JsFacePreset.笑顔小);
				_root._Emotion.HohoAka(false);
				_root._Emotion.Namida(false);
				_root._Emotion.MajiNamida(false);
				break;
			case 5:
				_root._Face.SetFaceType(js5Face.JsFacePreset.笑顔中);
				_root._Emotion.HohoAka(false);
				_root._Emotion.Namida(false);
				_root._Emotion.MajiNamida(false);
				break;
			case 6:
				_root._Face.SetFaceType(js5Face.JsFacePreset.笑顔大);
				_root._Emotion.HohoAka(false);
				_root._Emotion.Namida(false);
				_root._Emotion.MajiNamida(false);
				break;
			case 7:
				_root._Face.SetFaceType(js5Face.JsFacePreset.笑顔大);
				_root._Emotion.HohoAka(true);
				_root._Emotion.Namida(false);
				_root._Emotion.MajiNamida(false);
				break;
			// Needs, for example, HP 180+ (6) with Happy 30+ (2 or 3); nothing changes for 普通. Any
			// other type gets 恍惚 and Discipline 0, and 優良 is switched to 糞蟲 with a message.
			case 8:
				if(_root._Live.JSBEhav != js5LiveMgr.JSBehavType.普通) {
					_root._Face.SetFaceType(js5Face.JsFacePreset.恍惚);
					_root._Emotion.HohoAka(true);
					_root._Emotion.Namida(false);
					_root._Emotion.MajiNamida(false);
					_root._Live.Discipline = 0;
					if(_root._Live.JSBEhav == js5LiveMgr.JSBehavType.優良) {
						if(_root._Live.MyName.Equals("")) {
							_root._World.PrintInfo("이름없는 실장 쨩이 분충화 되었습니다.", null);
						} else {
							_root._World.PrintInfo(_root._Live.MyName + " 쨩이 분충화 되었습니다.", null);
						}
						_root._Live.JSBEhav = js5LiveMgr.JSBehavType.糞蟲;
					}

				}
				break;
			default:
				break;
		}



	}


	// 歩いている時の仲間チェック
	// 自分が仲間を避けるタイプ
	private bool WalkingCheckFriends()
	{

		// 仲間リストは即クリアされるので仲間に当たった時にチェック
		if(_ColOtomodachi.Count > 0) {

			// Iterating backwards keeps indices valid across RemoveAt.
			for(int i = _ColOtomodachi.Count - 1; i >= 0; i--) {

				if(_ColOtomodachi[i] == null) {
					_ColOtomodachi.RemoveAt(i);
					continue;
				}


				// Friends more than 0.3 away no longer count as collisions and are dropped.
				if((_ColOtomodachi[i].transform.position - _root._transform.position).sqrMagnitude > 0.3f * 0.3f) {
					_ColOtomodachi.RemoveAt(i);
					continue;
				}

				// 60° cone: the friend must be within 30° of this character's forward direction.
				if(IsInfront(_root._transform, _ColOtomodachi[i].transform.position, 60.0f) == false)
					continue;

				// 仲間が前にいたら避ける
				_root._AIC.AgentStop();

				js5Root jr = _root._World.GetJSRoot(_ColOtomodachi[i]);

				// Only the first friend found in front is handled; a friend that isn't walking
				// gets a 180° turn with no greeting.
				if(jr != null && jr._Think.Mode != ThinkMode.Walking) {
					_root.StartCo(cxAvoidanceOtomodachi(false, 180.0f), null);
					return true;
				}

				// まだそいつと分かり合える可能性があるなら歩く
				if(IsInfront(_ColOtomodachi[i].transform, _root._transform.position, 60.0f) == true) {
					// When each is in front of the other, this character turns 90° and may greet.
					_root.StartCo(cxAvoidanceOtomodachi(true, 90.0f), null);
					return true;
				}
				_root.StartCo(cxAvoidanceOtomodachi(false, 180.0f), null);
				return true;


			}
		}



		return false;
	}

	/// <summary>
	/// Turns once, then spends 1–2 cycles of 2 s each, optionally voicing greetings.
	/// </summary>
	private IEnumerator cxAvoidanceOtomodachi(bool hellow, float turnAngle)
	{

			// ターンしてから後ろ向きで逃げる
			_root.AvoidanceTurn(turnAngle);

			for(int repeat = Random.Range(1, 3); repeat > 0; repeat--) {

				// A 30% chance per cycle when greeting; within it, 1 of 9 picks AE04.
				if(Random.Range(0.0f, 1.0f) < 0.3f && hellow == true)
					if(Random.Range(0, 9) < 1)
						_root._Sound.PlayVoiceRandom(new js5SndMap.VoiceMap[] {js5SndMap.VoiceMap.none, js5SndMap.VoiceMap.AE04_テ注注q});
					else
						_root._Sound.PlayVoiceRandom(new js5SndMap.VoiceMap[] {js5SndMap.VoiceMap.none, js5SndMap.VoiceMap.AE01_テe, js5SndMap.VoiceMap.AE02_テ注ー, js5SndMap.VoiceMap.AE03_テ注ーq, js5SndMap.VoiceMap.none, js5SndMap.VoiceMap.none});

				yield return new WaitForSeconds(2);
			}

		yield return null;

	}

	// 自分から見た相手が見えるかどうか
	private bool IsInfront(Transform checkObj, Vector3 otherPos, float angle)
	{
		// Compares the cosine of the angle to the other position against the cosine of half the
		// cone: for 60°, the dot must be ≥ cos 30° ≈ 0.866.
		Vector3 pos = otherPos - checkObj.position;	// 例：自分から相手の方向→プレイヤー、仲間方向
		float dot = Vector3.Dot(checkObj.forward, pos.normalized);	// 仲間がプレイヤーと逆方向と仮定
		if(dot >= Mathf.Cos(angle / 2.0f * Mathf.Deg2Rad))
			return true;

		return false;
	}

	private IEnumerator cxRandomPosing(int poseIdx)
	{

		// The flag is set one frame after the transition request. Osuwari ends after 4 s; the
		// other poses wait until the flag is false and the animator reports the pose state.
		_root._Anim.MakeTransition(_RandomPose[poseIdx], 0, null);
		yield return null;
		_RandomPoseEvent = true;
		if(_RandomPose[poseIdx] == "rig|Osuwari")
			yield return new WaitForSeconds(4f);
		else
			while(_RandomPoseEvent == true || _root._Anim.GetCurrentStateName() != _RandomPose[poseIdx])
				yield return null;

		yield return null;

	}

	/// <summary>
	/// Also runs when the coroutine is stopped, so PoseVoice won't fire for a pose that is no
	/// longer playing.
	/// </summary>
	private void RandomPosingRollback()
	{
		_RandomPoseEvent = false;
	}


	/// <summary>
	/// Called with pose names without the rig| prefix; ignored unless a random pose is active. Some
	/// poses also clear the flag here, which releases the wait in cxRandomPosing.
	/// </summary>
	public void PoseVoice(string pose)
	{
		if(_RandomPoseEvent == false)
			return;

		switch(pose) {
			case "Loop":		_root._Sound.PlayVoiceRandom(new js5SndMap.VoiceMap[] {js5SndMap.VoiceMap.none, js5SndMap.VoiceMap.TCU08_テ注q, js5SndMap.VoiceMap.TCU09_テ注ー, js5SndMap.VoiceMap.TCU10_テ注ーq}); break;
			case "idle001":	_root._Sound.PlayVoiceRandom(new js5SndMap.VoiceMap[] {js5SndMap.VoiceMap.none, js5SndMap.VoiceMap.TE08_手ーd}); _RandomPoseEvent = false; break;
			case "idle002":	_root._Sound.PlayVoiceRandom(new js5SndMap.VoiceMap[] {js5SndMap.VoiceMap.none, js5SndMap.VoiceMap.TH02_テ火q}); break;
			case "idle003":	_root._Sound.PlayVoiceRandom(new js5SndMap.VoiceMap[] {js5SndMap.VoiceMap.none, js5SndMap.VoiceMap.TH03_テ火ーq}); _RandomPoseEvent = false; break;
			case "idle004":	_root._Sound.PlayVoiceRandom(new js5SndMap.VoiceMap[] {js5SndMap.VoiceMap.none, js5SndMap.VoiceMap.TES01_てすっ}); break;
			case "Techu003":_root._Sound.PlayVoiceRandom(new js5SndMap.VoiceMap[] {js5SndMap.VoiceMap.none, js5SndMap.VoiceMap.TCA07_手っ茶ーq}); _RandomPoseEvent = false; break;
			case "Osuwari":	_root._Sound.PlayVoiceRandom(new js5SndMap.VoiceMap[] {js5SndMap.VoiceMap.none, js5SndMap.VoiceMap.TE01_テ}); _RandomPoseEvent = false; break;
			default: break;
		}
	}


	// ごはんをチェックしたら ごはんの追跡行動と食事をする
	private bool FoodLoop(bool NoReservedOnly)
	{
		// Eating takes priority; otherwise a locked target the player is holding makes the
		// character beg through KurekureAction.
		if(TakeFoodAction(NoReservedOnly) == true) {
			Mode = ThinkMode.eatFood;
			return true;
		}

		if(_LockTargetObject != null && _LockTargetPositioner != null && _LockTargetPositioner.PlayerKeeping == true) {
			KurekureAction();
			Mode = ThinkMode.ChaseFood;
			return true;
		}

		return false;
	}


	private bool UnkoLoop(float limit)
	{

		// Strictly above the limit; a value equal to it does not fire.
		if(_root._Live.UnkoTankValue > limit) {
			_root._UM.Fire();
			Mode = ThinkMode.doUnko;
			return true;
		}

		return false;

	}


	private void ListCleanup()
	{
		// 間引き処理 重いなーほんと

		switch(_LoopTerm) {
			// Prunes one list per run in rotation, so each list is visited on every sixth executed
			// run.
			case 0:
				for(int i = _Food.Count - 1; i >= 0; i--) {
					if(_Food[i] == null)
						_Food.RemoveAt(i);
				}
				break;
			case 1:
				for(int i = _Konpeito.Count - 1; i >= 0; i--) {
					if(_Konpeito[i] == null)
						_Konpeito.RemoveAt(i);
				}
				break;
			case 2:
				for(int i = _Unko.Count - 1; i >= 0; i--) {
					if(_Unko[i] == null)
						_Unko.RemoveAt(i);
				}
				break;
			case 3:
				for(int i = _Otomodachi.Count - 1; i >= 0; i--) {
					// Dead friends are only removed once the timer has passed; the timer is set to
					// now + 1 + PersonalityValue after every pass of this case.
					if(_Otomodachi[i] == null)
						_Otomodachi.RemoveAt(i);
					else if(_NextSlowAPI[0] < Time.time && _Otomodachi[i].GetComponent<js5LiveMgr>().LiveStatValue == js5LiveMgr.LiveStat.dead)
						_Otomodachi.RemoveAt(i);
				}
				_NextSlowAPI[0] = Time.time + 1f + _root._Live.PersonalityValue;
				break;
			case 4:
				for(int i = _ColOtomodachi.Count - 1; i >= 0; i--) {
					if(_ColOtomodachi[i] == null)
						_ColOtomodachi.RemoveAt(i);
					else if(_NextSlowAPI[1] < Time.time && _ColOtomodachi[i].GetComponent<js5LiveMgr>().LiveStatValue == js5LiveMgr.LiveStat.dead)
						_ColOtomodachi.RemoveAt(i);
				}
				_NextSlowAPI[1] = Time.time + 1f + _root._Live.PersonalityValue;
				break;
			case 5:
				for(int i = _Toys.Count - 1; i >= 0; i--) {
					if(_Toys[i] == null)
						_Toys.RemoveAt(i);
				}
				break;
			default:
				break;
		}
		// Wraps 5 back to 0, so values seeded 0–3 in Start still reach every case.
		_LoopTerm++;
		if(_LoopTerm > 5)
			_LoopTerm = 0;

	}

	private bool CheckBalcony(js5World.GameField area, bool sameArea)
	{

		// Leaving BAL_BASE clears the balcony flag every run.
		if(area.name != "BAL_BASE") {
			_InBalcony = false;
			return false;
		}

		// During a dash, arrival hands control back to the rest of the loop; otherwise the flag is
		// cleared and this run is still claimed.
		if(_SassiDash == true) {
			if(_root._AIC.IsArrived() == true)
				return false;

			_SassiDash = false;
			return true;
		}




		// With the player in the same area and no into-room appeal pending, the balcony doesn't
		// take over.
		if(sameArea == true && _IntoRoomAppeal == false)
			return false;

		// Already running: claim the run without starting a second coroutine.
		if(_InBalcony == true)
			return true;

		_InBalcony = true;
		_AppealStep = 0;
		_root.StartCo(cxBalconyAction(), BalconyActionRollback);
		return true;
	}

	/// <summary>
	/// Clears all three balcony flags, so the next visit starts the action from scratch.
	/// </summary>
	private void BalconyActionRollback()
	{
		_InBalcony = false;
		_IntoRoomAppeal = false;
		_SassiDash = false;
	}


}
