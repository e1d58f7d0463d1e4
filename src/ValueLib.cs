public static class ValueLib
{
	// value に add を足し、min..max (両端含む) を越えたら反対の端に回す
	public static int cycric(int value, int add, int min, int max)
	{
		value += add;
		if (value > max) value = min;
		if (value < min) value = max;
		return value;
	}
}
