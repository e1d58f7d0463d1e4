/*
 * Caches sibling components in Awake so other parts reach each other through this object, and runs
 * at most one behaviour coroutine at a time. StartCo stops the current behaviour, gives the new
 * one a fresh serial id and wraps it in cxRunCo. cxRunCo steps the inner enumerator itself, so
 * pausing and stopping take effect between steps. FinishCo clears the id, the rollback and the
 * debug lines, and runs the rollback only when asked to.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using JS5;

// JSの中心: 同じオブジェクトの部品への参照、ワールド、今の行動(コルーチン1本)の管理
public class js5Root : MonoBehaviour {

	public enum DeathType { normal, benki, ddnp }

	#region 部品
	public js5LiveMgr			_Live;
	public js5BController		_BC;
	public js5Sound				_Sound;
	public js5Ghost				_Ghost;
	public js5Bone				_Bone;
	public js5Anim				_Anim;
	public js5Face				_Face;
	public js5HLC				_HLC;
	public js5Emotion			_Emotion;
	public js5AIC				_AIC;
	public js5SpotTurn			_SoptTurn;
	public js5Think				_Think;
	public js5HairControl		_Hair;
	public js5UnkoMgr			_UM;
	public js5Parts				_Parts;
	public js5Morph				_Morph;
	public js5Material			_Mat;
	public js5ItemAnimation		_ItemAnim;
	public js5AnimEvents		_Events;
	public NavMeshAgent			_Agent;
	public Animator				_Animator;
	public JS5Sensor			_Sensor;
	public CapsuleCollider		_CapCollider;
	public Transform			_transform;
	public GameObject			_go;
	public js5World				_World;

	// ラグドール(js5Ghost.Startが作る)
	public GameObject			_GhostInstance;
	public js5Bone				_Ghostbone;

	// 頭の上の名前
	public js5NameText			_UMD;
	// 見た目(メッシュ)と、さよなら演出のオブジェクト
	public GameObject			_dispSelf;
	public GameObject			_HideChara;
	#endregion

	// 個体ごとの息づかい(rig|_iki_N)と、おねだりの型
	public int					_MyVarNo;
	public int					_LoveAppealFlag;

	// trueの間、JSの部品は更新を止める
	public bool					RootPause;

	[SerializeField]
	DeathType					_DeathType = DeathType.normal;
	public DeathType SetDeathType { set { _DeathType = value; } }

	public js5World _world { get { return _World; } }
	public Transform SelfTrans { get { return _transform; } }
	// 歩いて向かう先。nullで止まる
	public Transform _MoveTarget { set { _AIC.SetTarget(value); } }

	void Awake()
	{
		_transform		= transform;
		_go				= gameObject;
		_World			= GameObject.Find("GameWorld").GetComponent<js5World>();
		_Live			= GetComponent<js5LiveMgr>();
		_BC				= GetComponent<js5BController>();
		_Sound			= GetComponent<js5Sound>();
		_Ghost			= GetComponent<js5Ghost>();
		_Bone			= GetComponent<js5Bone>();
		_Anim			= GetComponent<js5Anim>();
		_Face			= GetComponent<js5Face>();
		_HLC			= GetComponent<js5HLC>();
		_Emotion		= GetComponent<js5Emotion>();
		_AIC			= GetComponent<js5AIC>();
		_SoptTurn		= GetComponent<js5SpotTurn>();
		_Think			= GetComponent<js5Think>();
		_Hair			= GetComponent<js5HairControl>();
		_UM				= GetComponent<js5UnkoMgr>();
		_Parts			= GetComponent<js5Parts>();
		_Morph			= GetComponent<js5Morph>();
		_Mat			= GetComponent<js5Material>();
		_ItemAnim		= GetComponent<js5ItemAnimation>();
		_Events			= GetComponent<js5AnimEvents>();
		_Agent			= GetComponent<NavMeshAgent>();
		_Animator		= GetComponent<Animator>();
		_Sensor			= GetComponent<JS5Sensor>();
		_CapCollider	= GetComponent<CapsuleCollider>();
		_UMD			= GetComponentInChildren<js5NameText>(true);
	}

	#region 行動
	// 行動は一度に1本。終わり方で後始末(rollback)をするかが決まる:
	//   EndOfCo / ContinueOfCo : しない(自分で片付けた、次の行動に引き継ぐ)
	//   AbotOfCo / StopCo / StopCurrentCo / 次のStartCo / 最後まで走り切った : する
	int				_CoID = -1;
	/// <summary>
	/// _CoSerial only grows, so ids are never reused and a stale cxRunCo can tell it was replaced.
	/// </summary>
	int				_CoSerial;
	bool			_CoPause;
	UnityAction		_CoRollback;
	List<UR.LinePrimitive>	_Lines = new List<UR.LinePrimitive>();

	public int StartCo(IEnumerator co, UnityAction rollback)
	{
		StopCurrentCo();
		// The old behaviour's rollback runs inside StopCurrentCo before the new rollback is
		// stored; ids go 1, 2, 3 across successive calls.
		_CoID = ++_CoSerial;
		_CoRollback = rollback;
		_CoPause = false;
		StartCoroutine(cxRunCo(_CoID, co));
		return _CoID;
	}

	IEnumerator cxRunCo(int id, IEnumerator co)
	{
		while(true){
			// This is checked before and after each MoveNext because the step itself may end or
			// replace the behaviour. The wrapper then leaves without touching its successor.
			if(_CoID != id)	yield break;
			if(_CoPause){
				yield return null;
				continue;
			}
			// While paused the inner enumerator is not advanced at all; one frame passes per loop.
			bool next = co.MoveNext();
			if(_CoID != id)	yield break;
			if(!next){
				// The rollback may start a new behaviour, which gets a new id; this wrapper still
				// stops here.
				FinishCo(true);
				yield break;
			}
			// The inner yield value, such as a WaitForSeconds, is handed up so Unity waits on it
			// for this wrapper.
			yield return co.Current;
		}
	}

	void FinishCo(bool rollback)
	{
		// With no running behaviour, a second stop does nothing and no rollback runs twice.
		if(_CoID < 0)	return;
		// The rollback is taken out and the state cleared before it runs. A rollback that calls
		// StartCo therefore begins from a clean state and is not itself stopped.
		UnityAction action = _CoRollback;
		_CoID = -1;
		_CoRollback = null;
		_CoPause = false;
		for(int i = 0; i < _Lines.Count; i++){
			_Lines[i].Clear();
		}
		_Lines.Clear();
		if(rollback && action != null)	action();
	}

	public void EndOfCo()					{ FinishCo(false); }
	public void ContinueOfCo()				{ FinishCo(false); }
	public void StopCurrentCo()				{ FinishCo(true); }
	public int IsRunningCoID()				{ return _CoID; }
	public void PauseCurrentCo()			{ _CoPause = true; }
	public void ResumeCurrentCo()			{ _CoPause = false; }

	public void AbotOfCo(string reason)
	{
		// The reason is logged only for a non-empty reason while a behaviour is running; the
		// rollback still runs in every case.
		if(_CoID >= 0 && reason != string.Empty)	Debug.Log(reason);
		FinishCo(true);
	}

	public void StopCo(int id)
	{
		// An id from an earlier behaviour is ignored, so a caller cannot stop the behaviour that
		// replaced its own.
		if(id == _CoID)	FinishCo(true);
	}

	// 行動中に引いたデバッグ線。行動が終わると消える
	public void AddLine(UR.LinePrimitive line, Vector3 from, Vector3 to)
	{
		line.AddPoint(from);
		line.AddPoint(to);
		// A line already tracked is not added twice, but its points keep accumulating until the
		// behaviour ends.
		if(!_Lines.Contains(line))	_Lines.Add(line);
	}
	#endregion

	public int RegisterJS()
	{
		return _World.AddJS(this);
	}

	public void DestroyJS()
	{
		StopCurrentCo();
		// The ragdoll is a separate object, so it is destroyed along with this one.
		Destroy(_GhostInstance);
		Destroy(_go);
	}

	// その場で目標の方へ向く。1回でspeed(ラジアン)まで回り、まだ回るならtrue
	public bool Look(GameObject target, float speed)
	{
		Vector3 dir = target.transform.position - _transform.position;
		dir.y = 0f;
		Vector3 forward = _transform.forward;
		forward.y = 0f;
		// Within 1 degree counts as facing, measured on the horizontal plane only.
		if(Vector3.Angle(forward, dir) < 1f)	return false;
		// speed is the most radians turned per call; 0.1 turns about 5.7 degrees.
		_transform.rotation = Quaternion.LookRotation(Vector3.RotateTowards(forward, dir, speed, 0f));
		return true;
	}

	// その場でangle度向きを変える(仲間をよける)
	public void AvoidanceTurn(float angle)
	{
		// The turn target is a point one unit ahead rotated angle degrees about up; positive
		// angles turn clockwise seen from above.
		_SoptTurn.SetTurn(_transform.position, _transform.position + Quaternion.AngleAxis(angle, Vector3.up) * _transform.forward);
	}
}
