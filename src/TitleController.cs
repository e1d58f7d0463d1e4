using UnityEngine;
using System.Collections;

// タイトル (TitlePanel): 起動時に _PrintTime 秒見せてから閉じる。表示中は HUD が Escape を受けない
public class TitleController : MonoBehaviour
{
	[SerializeField]
	float _PrintTime = 3f;

	public bool TitlePrint { get { return gameObject.activeSelf; } }

	void Start()
	{
		StartCoroutine(cxPrintTitle());
	}

	IEnumerator cxPrintTitle()
	{
		yield return new WaitForSeconds(_PrintTime);
		gameObject.SetActive(false);
	}
}
