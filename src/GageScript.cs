/*
 * Drives the throw power gauge: showing or hiding the gauge object turns it on or off, and a value
 * sets the bar's width and blends its colour.
 */
using UnityEngine;
using UnityEngine.UI;

// パワーゲージ (プレイヤーに付ける)。_GageObject の表示がゲージの有効/無効、値は _Bar の長さと色で見せる
public class GageScript : MonoBehaviour
{
	[SerializeField]
	GameObject _GageObject;
	[SerializeField]
	Image _Bar;
	[SerializeField]
	Color _LowColor = Color.green;
	[SerializeField]
	Color _HighColor = Color.red;

	public bool GageEnabled
	{
		get { return _GageObject.activeSelf; }
		set { _GageObject.SetActive(value); }
	}

	public void ResetGageValue(float value)
	{
		// Colour scale 1: a value of 0.5 gives half width and the colour halfway from low to high.
		SetColorGage(value, 1f);
	}

	// value (0..1) をバーの長さに、value * colorScale を色 (_LowColor → _HighColor) にする
	public void SetColorGage(float value, float colorScale)
	{
		_Bar.rectTransform.localScale = new Vector3(value, 1f, 1f);
		// Color.Lerp clamps: value 0.5 with colorScale 3 already gives the full high colour.
		_Bar.color = Color.Lerp(_LowColor, _HighColor, value * colorScale);
	}
}
