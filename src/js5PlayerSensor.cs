/*
 * FixedUpdate publishes what the previous physics step's trigger callbacks found and then resets,
 * so js5World sees the results one step late and gets null when nothing overlapped.
 */
using UnityEngine;

// プレイヤーの目の前のトリガー (プレイヤーの子)。重なっている一番近い JS (タグ JISSOU*) と
// 物 (js5ObjectPositioner を持つもの) を、物理ステップごとに js5World の今の JS / 今の物にする
public class js5PlayerSensor : MonoBehaviour
{
	public bool CheckCollision = true;	// false の間 (手で持っている間) は何も見ない

	js5World _World;
	Transform _transform;
	GameObject _JS;
	GameObject _Object;
	float _JSDist = Mathf.Infinity;
	float _ObjectDist = Mathf.Infinity;

	void Start()
	{
		_World = GameObject.Find("GameWorld").GetComponent<js5World>();
		_transform = transform;
	}

	// 前のステップで見つけたものを知らせ、探し直す
	void FixedUpdate()
	{
		_World.SetCurrentJS(_JS);
		_World.SetCurrentObject(_Object);
		_JS = null;
		_Object = null;
		_JSDist = _ObjectDist = Mathf.Infinity;
	}

	void OnTriggerEnter(Collider other)
	{
		Sense(other);
	}

	void OnTriggerStay(Collider other)
	{
		Sense(other);
	}

	void Sense(Collider other)
	{
		if(!CheckCollision) return;

		// Squared distance between transform positions is enough for comparing nearness.
		float dist = (other.transform.position - _transform.position).sqrMagnitude;
		if(other.tag.StartsWith("JISSOU"))
		{
			if(dist < _JSDist)
			{
				// For a JS, the stored object is the one holding js5Root above the collider, not
				// the collider itself.
				_JS = other.GetComponentInParent<js5Root>().gameObject;
				_JSDist = dist;
			}
		}
		else if(dist < _ObjectDist && other.GetComponent<js5ObjectPositioner>() != null)
		{
			_Object = other.gameObject;
			_ObjectDist = dist;
		}
	}
}
