// Stand-in for the game engine's scripting API (UnityEngine): random numbers.
using System;

namespace UnityEngine
{
	public static class Random
	{
		private static int currentSeed = Environment.TickCount;
		private static System.Random rng = new System.Random(currentSeed);

		public static int seed
		{
			get { return currentSeed; }
			set
			{
				currentSeed = value;
				rng = new System.Random(value);
			}
		}

		public static float value
		{
			get { return (float)rng.NextDouble(); }
		}

		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		// max is excluded; when min > max the result lies in (max, min].
		public static int Range(int min, int max)
		{
			if (min == max)
				return min;
			if (min < max)
				return rng.Next(min, max);
			return max + 1 + rng.Next(min - max);
		}
	}
}
