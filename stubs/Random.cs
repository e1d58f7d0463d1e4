// Stand-in for UnityEngine.Random (engine not rebuilt; plain, see README)
using System;

namespace UnityEngine
{
	// System.Random seeded from JS5_SEED when set (runs repeat), else from the clock; InitState re-seeds.
	public static class Random
	{
		static System.Random _rng;

		static System.Random rng
		{
			get
			{
				if (_rng == null)
				{
					string seed = Environment.GetEnvironmentVariable("JS5_SEED");
					_rng = string.IsNullOrEmpty(seed) ? new System.Random() : new System.Random(int.Parse(seed));
				}
				return _rng;
			}
		}

		/// <summary>
		/// A given seed yields different numbers here than Unity's own generator does.
		/// </summary>
		public static void InitState(int seed) { _rng = new System.Random(seed); }

		// [0, 1], both ends included like Unity's
		public static float value { get { return rng.Next(0x1000001) / 16777216f; } }

		public static float Range(float minInclusive, float maxInclusive) { return minInclusive + (maxInclusive - minInclusive) * value; }

		// max excluded; equal bounds give min; reversed bounds give a value in (max, min] as Unity does
		public static int Range(int minInclusive, int maxExclusive)
		{
			if (minInclusive < maxExclusive)
				return (int)(minInclusive + rng.NextInt64((long)maxExclusive - minInclusive));
			if (minInclusive > maxExclusive)
				return (int)(minInclusive - rng.NextInt64((long)minInclusive - maxExclusive));
			return minInclusive;
		}

		public static Vector2 insideUnitCircle
		{
			get
			{
				float angle = Range(0f, 2f * Mathf.PI);
				return new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * Mathf.Sqrt(value);
			}
		}
	}
}
