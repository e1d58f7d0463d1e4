// ベンキ(トイレ)の段階。js5Think.SendBenkiActionMsg で個体に送られる
public static class Benki
{
	/// <summary>
	/// none comes first, so it is the default value of a BenkiStep field; most stages then run as
	/// _before, main and _end steps.
	/// </summary>
	public enum BenkiStep
	{
		none,
		Begin, OroOro, Funbari, Flush, Sayonara, Terminate,
		eye_watch_before, eye_watch, eye_watch_end, eye_watch_to_hand, eye_watch_toys,
		hand_stretch_before, hand_stretch, hand_stretch_end,
		caress_legs_before, caress_legs, caress_legs_end,
		approach_before, approach, approach_dash, approach_end,
	}
}
