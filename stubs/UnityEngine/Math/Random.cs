// Stand-in for Unity's UnityEngine.Random (only what the game calls), Unity 4 API with a settable seed.
using System;

namespace UnityEngine
{
	public static class Random
	{
		static int s = Environment.TickCount;
		static System.Random rng = new System.Random(s);

		public static int seed
		{
			get => s;
			set
			{
				s = value;
				rng = new System.Random(value);
			}
		}

		// 0 to 1, both ends included.
		public static float value => rng.Next(0x1000001) / 16777216f;

		public static float Range(float min, float max) => min + (max - min) * value;
		public static int Range(int min, int max) => max > min ? rng.Next(min, max) : min;
	}
}
