// Stand-in for UnityEngine.Random (Unity 4.6 engine): seeded random numbers.
namespace UnityEngine
{
	public static class Random
	{
		static int s = System.Environment.TickCount;
		static System.Random rng = new System.Random(s);

		/// <summary>
		/// Reseeds System.Random, so a given seed yields other numbers than Unity's generator does
		/// for it.
		/// </summary>
		public static int seed { get { return s; } set { s = value; rng = new System.Random(value); } }

		public static float value => (float)(rng.Next(0x1000001) / (double)0x1000000);

		public static float Range(float min, float max) { return min + (max - min) * value; }

		public static int Range(int min, int max)
		{
			if (min < max) return min + (int)(rng.NextInt64((long)max - min));
			if (min > max) return min - (int)(rng.NextInt64((long)min - max));
			return min;
		}
	}
}
