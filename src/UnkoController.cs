/*
 * Scales the object by its remaining _Enagy, captured against the scale it had at Start, and
 * destroys it when _Enagy reaches zero.
 */
using UnityEngine;

// うんこ: 出たときの勢い _Enagy の大きさで出て、乾くにつれ縮み、0 になると消える
public class UnkoController : MonoBehaviour
{
	public float _Enagy = 1f;
	[SerializeField]
	float _LifeTime = 60f;	// _Enagy 1 のうんこが消えるまでの秒数

	Transform _transform;
	Vector3 _BaseScale;

	void Start()
	{
		_transform = transform;
		_BaseScale = _transform.localScale;
	}

	void Update()
	{
		// _Enagy drains by 1 every _LifeTime seconds, so _Enagy 0.5 with the default 60 lasts 30
		// s.
		_Enagy -= Time.deltaTime / _LifeTime;
		if(_Enagy <= 0f)
		{
			Destroy(gameObject);
			return;
		}
		_transform.localScale = _BaseScale * _Enagy;
	}
}
