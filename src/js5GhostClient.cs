/*
 * Tracks whether the ghost is touching a surface by counting trigger enters and exits of tagged
 * colliders, and passes area and player trigger events to components on the js5Root. Start must
 * run first, since it fetches the js5Root from the transform root. Each frame, Update reads the
 * hips rigidbody's sleep state and compares the enter and exit counts. Equal counts mean nothing
 * is touched, so it clears OnGround and resets its timer. Otherwise it sets OnGround and adds the
 * frame time to OnGroundTimePassed.
 */
using UnityEngine;
using JS5;


public class js5GhostClient: MonoBehaviour
{
	[SerializeField]
	private int _TrgEnter;
	[SerializeField]
	private int _TrgStay;
	[SerializeField]
	private int _TrgExit;

	/// <summary>
	/// Set in Start from the root object, and used by every other method.
	/// </summary>
	private js5Root _root;

	[SerializeField]
	private bool _CheckVelocity;

	[SerializeField]
	private float _VelocityThreshold = 0.001f;
	[SerializeField]
	private float _OnGroundTimerCheck = 1;
	[SerializeField]
	private float _OnGoundTimeout = 3;

	void Start()
	{
		_root = transform.root.GetComponent<js5Root> ();
	}

	void Update()
	{
		// Sampled every frame, so HipSleeping reflects the physics state of the current frame.
		_root._Ghost.HipSleeping = _root._Ghostbone.GetBone ("hips").rigidbody.IsSleeping ();
		// GROUND, WATER and SOLID enters and exits all move these counters. For example, enter
		// ground gives 1/0 (on ground), enter solid gives 2/0, exit ground gives 2/1 (still on
		// ground), and exit solid gives 2/2 (off ground).
		if (_TrgEnter == _TrgExit) 
		{
			_root._Ghost.OnGround = false;
			_root._Ghost.OnGroundTimePassed = 0;
		} 
		else
		{
			_root._Ghost.OnGround = true;
			_root._Ghost.OnGroundTimePassed += Time.deltaTime;
		}
	}

	void OnTriggerStay(Collider other)
	{
		if (other.gameObject.tag == "GROUND")
		{
			// Counts every physics step spent inside ground, and is reset to 0 on each surface
			// exit.
			_TrgStay++;
		}
	}

	void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.tag == "GROUND")
		{
			_TrgEnter++;
		}

		else if (other.gameObject.tag == "WATER")
		{
			_root._Live.AreaIn("BENKI");
			_TrgEnter++;

			_root._Sound.PlayEffect(0, js5SndMap.EffectMap.SE35_mizuHane02);
		}

		else if (other.gameObject.tag == "SOLID")
		{
			_TrgEnter++;

			_root._Sound.PlayEffect(0, js5SndMap.EffectMap.SE30_軽くとんっ);

		}

		else if (other.gameObject.tag == "Player")
		{
			// The same _Think methods are called with true here and with false in OnTriggerExit,
			// both passing the other collider's root object.
			if (other.gameObject.layer == 10)
			{
				_root._Think.DataListNingen (other.transform.root.gameObject, true);
			}
			else if (other.gameObject.layer == 16)
			{

				_root._Think.DataListNingenSensor (other.transform.root.gameObject, true);
			}
			else if (other.gameObject.layer == 17)
			{
				_root._Think.DataListNingenSensorWide (other.transform.root.gameObject, true);
			}
		}
		else if (other.gameObject.tag == "JISSOU")
		{
		}
	}

	void OnTriggerExit(Collider other)
	{
		if (other.gameObject.tag == "GROUND" || other.gameObject.tag == "SOLID")
		{
			_TrgExit++;
			_TrgStay = 0;
		}
		else if (other.gameObject.tag == "WATER")
		{
			_root._Live.AreaOut("BENKI");
			_TrgExit++;
			_TrgStay = 0;
		}
		else if (other.gameObject.tag == "Player")
		{
			if (other.gameObject.layer == 10)
			{
				_root._Think.DataListNingen (other.transform.root.gameObject, false);
			}
			else if (other.gameObject.layer == 16)
			{
				_root._Think.DataListNingenSensor (other.transform.root.gameObject, false);
			}
			else if (other.gameObject.layer == 17)
			{
				_root._Think.DataListNingenSensorWide (other.transform.root.gameObject, false);
			}
		}
	}

}
