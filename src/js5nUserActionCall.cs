using UnityEngine;

// 遺体番号のオブジェクト (js5World._BodyNumber) ごとの着衣 ID。ステータス送信の BID に入る
public class js5nUserActionCall : MonoBehaviour
{
	[SerializeField]
	int _WearId;

	public int GetWearId()
	{
		return _WearId;
	}
}
