using UnityEngine;

public static class L2Import
{
	// このフレームで押されたキー
	public static bool WasPressKey(KeyCode key)
	{
		return Input.GetKeyDown(key);
	}
}
