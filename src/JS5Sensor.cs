/*
 * Senses the JS's surroundings each frame. It reads the area the world reports for its position,
 * decides whether the feet are on that area's floor, and finds the nearest solid object straight
 * ahead at eye height. All distances are scaled by the root's Y scale. It also offers head-facing
 * checks and reacts to ragdoll collisions by reporting another JS or playing a landing sound.
 */
using UnityEngine;

namespace JS5
{
	// JSのまわりの感覚: いる部屋、正面の障害物(壁)、足が床についているか、首の向き、ラグドールの衝突
	public class JS5Sensor : MonoBehaviour
	{
		js5Root _root;

		[SerializeField]	float		_EyeHeight = 0.1f;		// 正面を見る高さ(スケール1のとき)
		[SerializeField]	float		_WallDistance = 0.2f;	// この距離に物があれば壁
		[SerializeField]	float		_FootDistance = 0.05f;	// 床からこの高さまでは足がついている
		[SerializeField]	GameObject	_Forward;
		[SerializeField]	bool		_Foot;
		js5World.GameField	_MyArea;

		public bool Wall { get { return _Forward != null; } }
		public GameObject Forward { get { return _Forward; } }
		public bool Foot { get { return _Foot; } }
		public js5World.GameField MyArea { get { return _MyArea; } }

		void Start()
		{
			_root = GetComponent<js5Root>();
			// Filled once here so MyArea is set before the first Update.
			_MyArea = _root._World.GetField(_root._transform.position);
		}

		void Update()
		{
			Vector3 pos = _root._transform.position;
			float scale = _root._transform.localScale.y;
			_MyArea = _root._World.GetField(pos);
			// At scale 1 on an area of height 0, feet count as down while y ≤ 0.05 (0.1 at scale
			// 2); being below the floor counts too.
			_Foot = pos.y - _MyArea.height <= _FootDistance * scale;

			_Forward = null;
			// The ray only reaches the wall distance; triggers, the JS's own hierarchy and its
			// ghost are skipped, and since RaycastAll returns hits in no set order, the smallest
			// distance is kept.
			float nearest = _WallDistance * scale;
			RaycastHit[] hits = Physics.RaycastAll(new Ray(pos + Vector3.up * (_EyeHeight * scale), _root._transform.forward), nearest);
			foreach (RaycastHit hit in hits)
			{
				Transform top = hit.transform.root;
				if (hit.collider.isTrigger || top == _root._transform || top == _root._GhostInstance.transform) continue;
				if (hit.distance > nearest) continue;
				nearest = hit.distance;
				_Forward = hit.collider.gameObject;
			}
		}

		// 首(頭の正面)と目標の向きの一致度: 1で真正面、0より大きければ前にある
		public float CheckQubiFowardAim(GameObject target)
		{
			Transform head = _root._Bone.GetBone("head").tr;
			// Both vectors are unit length: 1 straight ahead, 0 to the side, -1 behind.
			return Vector3.Dot(head.forward, (target.transform.position - head.position).normalized);
		}

		// 目標がまだ首の前(前にあって、距離の2乗がsqrRange以内)にあるか
		public bool CheckQubiForwardYet(GameObject target, float sqrRange)
		{
			Transform head = _root._Bone.GetBone("head").tr;
			Vector3 d = target.transform.position - head.position;
			// The range is squared: pass 0.25 for 0.5 m.
			return Vector3.Dot(head.forward, d) > 0f && d.sqrMagnitude <= sqrRange;
		}

		// ラグドール(js5GhostSensor)が床か別のJSにぶつかった
		public void OnGhostCollisionEnter(Collision collision)
		{
			Transform top = collision.transform.root;
			if (top.CompareTag("JISSOU"))
			{
				// Another JS is reported to _Think; its own ragdoll is ignored, and no sound plays
				// in either case.
				if (top != _root._transform) _root._Think.DataListCollsionOtomodachi(top.gameObject, true);
				return;
			}
			float impact = collision.relativeVelocity.magnitude;
			// Above 1 m/s, volume rises 0.2 per m/s: 3 m/s gives 0.6, 5 m/s or more gives 1.
			if (impact > 1f) _root._Sound.PlayEffect(0, js5SndMap.EffectMap.SE30_軽くとんっ, Mathf.Clamp01(impact * 0.2f));
		}
	}
}
