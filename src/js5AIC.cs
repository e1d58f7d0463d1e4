/*
 * Drives a NavMeshAgent toward either a followed Transform or a fixed point, and turns the agent's
 * flattened velocity into Forward and Turn animator floats. SetTarget keeps _Target, and Update
 * copies its position into the destination every frame. SGoalMove clears _Target and sets a fixed
 * goal, accepting at most one change per 0.1 s unless immediate is set. Update stops the agent
 * once it is within stoppingDistance horizontally. It skips the animator while js5SpotTurn reports
 * a turn in progress.
 */
using UnityEngine;
using UnityEngine.AI;

// 歩行の制御: NavMeshAgentを目標へ歩かせ、歩きの量をアニメーター(Forward/Turn)に渡す
public class js5AIC : MonoBehaviour {
	js5Root			_root;
	NavMeshAgent	_Agent;

	[SerializeField]	Transform	_Target;
	[SerializeField]	bool		_Working = true;
	[SerializeField]	bool		_Moving;
	[SerializeField]	float		_ForwardAmount;
	[SerializeField]	float		_TurnAmount;
	[SerializeField]	float		_ViewAngle = 30f;		// 正面から何度までを見つけたとするか
	float	_NextGoalTime;

	public NavMeshAgent agent { get { return _Agent; } }
	public float ForwardAmount { get { return _ForwardAmount; } }
	public float AgentSpeed {
		get { return _Agent.speed; }
		set { _Agent.speed = value; }
	}

	void Awake()
	{
		_Agent = GetComponent<NavMeshAgent>();
	}

	void Start()
	{
		_root = GetComponent<js5Root>();
	}

	public bool CanWalking()
	{
		// SGoalMove and Update both check this: the component must be enabled, the AI flag on and
		// the agent active.
		return enabled && _Working && _Agent.isActiveAndEnabled;
	}

	// AIを動かす/止める(止めると歩きもやめる)
	public void WorkingAI(bool sw)
	{
		_Working = sw;
		if (!sw) AgentStop();
	}

	public void SetAgentSpeed(float speed)			{ AgentSpeed = speed; }
	public void SetStoppingDistance(float distance)	{ _Agent.stoppingDistance = distance; }

	// 目標(動いてもついていく)へ歩く。nullなら止まる
	public void SetTarget(Transform target)
	{
		if (target == null) {
			AgentStop();
			return;
		}
		_Target = target;
		GoTo(target.position);
	}

	// 位置へ歩く。immediateでなければ0.1秒に1回だけ目標を更新する
	public void SGoalMove(Vector3 goal, float stopping, bool immediate, bool hlcReset)
	{
		if (!CanWalking()) return;
		if (!immediate && _NextGoalTime > Time.time) return;
		// The 0.1 s window restarts on every accepted call, immediate ones included.
		_NextGoalTime = Time.time + 0.1f;
		if (hlcReset) _root._HLC.SetTarget(null, 0f, 0.1f);
		// Clearing _Target keeps Update from overwriting this fixed goal with a followed
		// Transform's position.
		_Target = null;
		SetStoppingDistance(stopping);
		GoTo(goal);
	}

	void GoTo(Vector3 goal)
	{
		_Agent.destination = goal;
		_Agent.isStopped = false;
		_Moving = true;
	}

	public void AgentStop()
	{
		_Target = null;
		_Moving = false;
		// isStopped is only touched while the agent is active; _Moving false already makes
		// IsArrived true and zeroes the animator input.
		if (_Agent.isActiveAndEnabled) _Agent.isStopped = true;
	}

	public bool IsArrived()
	{
		if (!_Moving) return true;
		Vector3 d = _Agent.destination - _root._transform.position;
		// Height is dropped, so only horizontal distance is compared with stoppingDistance.
		d.y = 0f;
		return d.magnitude <= _Agent.stoppingDistance;
	}

	// 向かう先が正面(±_ViewAngle度)に見えているか
	public bool IsDiscovery()
	{
		if (!_Moving) return false;
		Vector3 d = _Agent.destination - _root._transform.position;
		d.y = 0f;
		return Vector3.Angle(_root._transform.forward, d) <= _ViewAngle;
	}

	void Update()
	{
		if (!CanWalking()) {
			_ForwardAmount = _TurnAmount = 0f;
			return;
		}
		if (_Target != null) _Agent.destination = _Target.position;
		if (_Moving && IsArrived()) AgentStop();

		Vector3 move = _Moving ? _Agent.velocity : Vector3.zero;
		move.y = 0f;
		// Speeds above 1 are cut to a unit vector, so Forward stays in 0..1; velocity (0,0,3.5)
		// straight ahead gives Forward 1 and Turn 0.
		if (move.magnitude > 1f) move.Normalize();
		Vector3 local = _root._transform.InverseTransformDirection(move);
		_ForwardAmount = Mathf.Max(local.z, 0f);
		// Turn is the heading in radians relative to facing: moving straight right gives π/2,
		// straight behind gives π with Forward clamped to 0.
		_TurnAmount = Mathf.Atan2(local.x, local.z);

		// その場回転(js5SpotTurn)の間はそちらがアニメーターを動かす
		if (!_root._SoptTurn.IsTurnEnd()) return;
		_root._Animator.SetFloat("Forward", _ForwardAmount, 0.1f, Time.deltaTime);
		_root._Animator.SetFloat("Turn", _TurnAmount, 0.1f, Time.deltaTime);
	}
}
