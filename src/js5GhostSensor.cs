/*
 * Passes collisions with GROUND-tagged objects, or with objects whose root is tagged JISSOU, to
 * the assigned JS5Sensor.
 */
using UnityEngine;
using JS5;

public class js5GhostSensor: MonoBehaviour
{	
	public JS5Sensor _PersonaSensor;
	void Start()
	{
	}

	void OnCollisionEnter (Collision collision)
	{
		if (collision.gameObject.tag == "GROUND") 
		{
			_PersonaSensor.OnGhostCollisionEnter (collision);
		}
			
		// This tests the root's tag in a separate if, so a hit that matches both tests is
		// forwarded twice.
		if (collision.transform.root.tag == "JISSOU") {
			
			_PersonaSensor.OnGhostCollisionEnter (collision);
		}
	}

	void OnCollisionStay (Collision collision)
	{
	}

	void OnCollisionExit (Collision collision)
	{
	}
}
