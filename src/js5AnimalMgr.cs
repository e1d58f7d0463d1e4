// 攻撃で狙う部位のボーン名 (js5Ghost.AttackJS に渡す)
public static class js5AnimalMgr
{
	/// <summary>
	/// Constants only; nothing here checks that the bone exists.
	/// </summary>
	public static class TargetBone
	{
		public const string head = "head", hips = "hips", chest = "chest";
	}
}
