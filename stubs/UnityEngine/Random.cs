// Stand-in for the Unity engine: Random, a seeded pseudo-random source.
namespace UnityEngine
{
	public static class Random
	{
		private static System.Random generator = new System.Random();

		public static void InitState(int seed)
		{
			generator = new System.Random(seed);
		}

		// A number in 0..1, both ends included.
		public static float value
		{
			get { return generator.Next(0, 16777217) / 16777216f; }
		}

		// min included, max excluded; min itself when the range is empty.
		public static int Range(int min, int max)
		{
			if (max <= min) {
				return min;
			}
			return generator.Next(min, max);
		}

		// min and max both included.
		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		public static Vector2 insideUnitCircle
		{
			get
			{
				double angle = generator.NextDouble() * System.Math.PI * 2.0;
				double radius = System.Math.Sqrt(value);
				return new Vector2((float)(System.Math.Cos(angle) * radius), (float)(System.Math.Sin(angle) * radius));
			}
		}
	}
}
