using UnityEngine;

// JS の前方センサー (JS5Sensor.Forward) に付け、今触れている相手 (自分の体以外) を _ObjectType に覚える
public class CollisionMarker : MonoBehaviour
{
	public GameObject _ObjectType;

	void OnTriggerEnter(Collider other)
	{
		if(other.transform.root == transform.root) return;
		_ObjectType = other.gameObject;
	}

	void OnTriggerExit(Collider other)
	{
		if(_ObjectType == other.gameObject) _ObjectType = null;
	}
}
