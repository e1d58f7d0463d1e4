// 進行中のミッション名
public static class TextMgr
{
	/// <summary>
	/// Starts empty rather than null, so reads need no null check.
	/// </summary>
	public static string MissionName = string.Empty;
}
