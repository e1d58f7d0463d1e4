/*
 * Turns the head toward a target through a coroutine. After an optional delay, the coroutine calls
 * RotateBoneWorld on "head" every _FollowSpeed seconds until the target becomes null, then returns
 * the head to its rotation. SetTarget accepts a target only while the live state is alive; in any
 * other case it clears the target.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class js5HLC : MonoBehaviour
{
	private js5Root _root;

	[SerializeField]
	private Transform _TargetTransform;

	[SerializeField]
	private bool _HLC;	

	[SerializeField]
	private float _LookSpeed;
	[SerializeField]
	private float _BackSpeed;

	[SerializeField]
	private bool _EndLookAt;
	private float _FollowSpeed;
	private bool _RunningCo;



	IEnumerator _ieLookAtTarget;

	public Transform Target
	{
		get { return _TargetTransform; }
	}

	public void SetTarget(GameObject targetGO = null, float delay = 0, float followSpeed = 0.1f)
	{
		if (targetGO != null && _root._Live.LiveStatValue == js5LiveMgr.LiveStat.alive)
		{
			_FollowSpeed = followSpeed; 
			SetTargetTransform (targetGO.transform, delay, followSpeed);
		}
		else
		{
			// Passing null does not stop the coroutine. The loop sees the null target when it next
			// wakes, then runs its return step.
			SetTargetTransform (null, delay, 0.1f);
		}
	}

	private void SetTargetTransform(Transform targetTr, float delay = 0, float followSpeed = 0.1f)
	{
		_TargetTransform = targetTr;
		if (_TargetTransform != null)
		{
			// Stops the previous loop so that only one coroutine rotates the head at a time.
			if (_RunningCo && _ieLookAtTarget != null)
				StopCoroutine (_ieLookAtTarget);
			
			_FollowSpeed = followSpeed; 
			_ieLookAtTarget = czLookatTarget (delay);
			StartCoroutine (_ieLookAtTarget);
			_RunningCo = true;
		} 
	}

	IEnumerator czLookatTarget(float delay)
	{
		yield return new WaitForSeconds (delay);
		
		while(_TargetTransform != null)
		{
			_HLC = true;
			_root._BC.RotateBoneWorld ("head", _TargetTransform.gameObject, _LookSpeed, "neck");
			// For example, a followSpeed of 0.1 reaims the head about ten times per second.
			yield return new WaitForSeconds (_FollowSpeed);
		}
		
		_HLC = false;
		_root._BC.ReturnToRotation ("head", _BackSpeed, "neck");
		_RunningCo = false;
	}
	
		
	void Start()
	{
		_root = GetComponent<js5Root> ();
	}
}
