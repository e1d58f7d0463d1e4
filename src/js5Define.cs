public static class js5Define
{
	// js5LiveMgr.Size の値
	public enum tagJSSize { 小 = 1, 中 = 2, 大 = 3 }
	// 髪の有無 (HairFront / HairBack の値)
	public enum tagHairState { off = 0, on = 1 }
}
