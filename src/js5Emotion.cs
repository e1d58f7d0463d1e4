/*
 * Drives facial expression through three helpers on js5Root. Morph weights (0..100) on the body
 * and aza meshes go through _Morph, child objects are toggled through _Parts, and ear bones are
 * turned through _BC. The eye state is remembered in _EyeType and _DeathEye, so repeated calls
 * skip redundant morphs. The speech bubble runs as a single coroutine that hides itself after
 * _FukidashiTime.
 */
using UnityEngine;
using System.Collections;

// 表情の部品: 目・口・眉のブレンドシェイプ(body)、涙・頬あか・怒りマーク・あざ・吹き出しの子オブジェクト、耳のボーン
public class js5Emotion : MonoBehaviour
{
	public enum EyeType { 普通, 半閉じ, 閉じ, ニコ }
	public enum FukidashiType { 怒り }

	// 目の型で切り替える目のシェイプ (閉じはまばたきと同じ eye_Close.L/R)
	static readonly string[] _EyeShapes = { "eye_Half", "eye_Nico", "eye_Wide", "eye_Pain", "eye_Sad", "eye_Dead" };
	static readonly string[] _Ears = { "ear.L", "ear.R" };
	const float _EarTime = 0.1f;
	const float _FukidashiTime = 2f;

	js5Root _root;
	EyeType _EyeType = EyeType.普通;
	bool _DeathEye;
	string _Fukidashi;
	IEnumerator _czFukidashi;

	void Start()
	{
		_root = GetComponent<js5Root>();
	}

	void Morph(string objectName, string morphName, float value, float time)
	{
		_root._Morph.SetMorphTarget(objectName, morphName, value, time);
	}

	public void Namida(bool sw)
	{
		_root._Parts.SetActive("namida", sw);
	}

	public void MajiNamida(bool sw)
	{
		_root._Parts.SetActive("namida_maji", sw);
	}

	public void HohoAka(bool sw)
	{
		_root._Parts.SetActive("hoho_aka", sw);
	}

	public void BeAngry(bool sw)
	{
		_root._Parts.SetActive("ikari", sw);
		Morph("body", "brow_Angry", sw ? 100f : 0f, 0.2f);
	}

	// 耳の角度(度)。0 で元の向きに戻して制御を手放す
	public void EarAngle(float angle)
	{
		for (int i = 0; i < _Ears.Length; ++i)
		{
			// Angle 0 hands each ear back with ReturnToRotation. Any other angle is added as an
			// X-axis tilt on top of the ear's initial local rotation, so 20 tilts both ears 20
			// degrees from rest rather than to 20 degrees.
			if (angle == 0f)
				_root._BC.ReturnToRotation(_Ears[i], _EarTime, "head");
			else
				_root._BC.RotateBoneLocal(_Ears[i], (_root._Bone.GetBone(_Ears[i]).init_local_rot * Quaternion.Euler(angle, 0f, 0f)).eulerAngles, _EarTime, "head");
		}
	}

	// time 秒かけて目を切り替える。閉じ・ニコの間はまばたきを止める
	public void SetEyeType(EyeType type, float time)
	{
		// This passes 0 for 閉じ and ニコ and 100 otherwise, on every call, even when the type is
		// unchanged.
		_root._Live.MabatakiMax(type == EyeType.閉じ || type == EyeType.ニコ ? 0f : 100f);
		// The eye_Close shapes are only driven again when the type actually changes.
		if (type != _EyeType)
		{
			Morph("body", "eye_Close.L", type == EyeType.閉じ ? 100f : 0f, time);
			Morph("body", "eye_Close.R", type == EyeType.閉じ ? 100f : 0f, time);
			_EyeType = type;
		}
		for (int i = 0; i < _EyeShapes.Length; ++i)
			Morph("body", _EyeShapes[i], (type == EyeType.半閉じ && i == 0) || (type == EyeType.ニコ && i == 1) ? 100f : 0f, time);
		_DeathEye = false;
	}

	// 口の開き・笑い・への字 (0..1) を time 秒かけて
	public void SetMouse(float open, float smile, float sad, float time)
	{
		Morph("body", "mouth_Open", open * 100f, time);
		Morph("body", "mouth_Smile", smile * 100f, time);
		Morph("body", "mouth_Sad", sad * 100f, time);
	}

	// あざの濃さ (0..1)。左目・右目・左頬・右頬
	public void FaceAza(float eyeL, float eyeR, float cheekL, float cheekR)
	{
		// The aza object is shown only if some weight is positive; each weight fades over 1 s.
		_root._Parts.SetActive("aza", eyeL + eyeR + cheekL + cheekR > 0f);
		Morph("aza", "aza_eye.L", eyeL * 100f, 1f);
		Morph("aza", "aza_eye.R", eyeR * 100f, 1f);
		Morph("aza", "aza_cheek.L", cheekL * 100f, 1f);
		Morph("aza", "aza_cheek.R", cheekR * 100f, 1f);
	}

	// 死んだ目。死亡中は毎フレーム呼ばれるので一度だけかける
	public void SetDeathEye()
	{
		// The guard keeps the 0.5 s fade from restarting every frame; SetEyeType clears the flag.
		if (_DeathEye) return;
		Morph("body", "eye_Dead", 100f, 0.5f);
		_DeathEye = true;
	}

	public void FukidashiOn(FukidashiType type)
	{
		// A bubble still on screen is stopped and hidden first, so only one shows and its 2 s
		// starts over.
		if (_czFukidashi != null)
		{
			StopCoroutine(_czFukidashi);
			_root._Parts.SetActive(_Fukidashi, false);
		}
		// The part name is built from the enum name, e.g. fukidashi_怒り.
		_Fukidashi = "fukidashi_" + type;
		_czFukidashi = czFukidashi();
		StartCoroutine(_czFukidashi);
	}

	IEnumerator czFukidashi()
	{
		_root._Parts.SetActive(_Fukidashi, true);
		yield return new WaitForSeconds(_FukidashiTime);
		_root._Parts.SetActive(_Fukidashi, false);
		// Clearing the handle at the end tells FukidashiOn there is nothing to stop.
		_czFukidashi = null;
	}
}
