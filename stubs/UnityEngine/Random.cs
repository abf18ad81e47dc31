// Stand-in for the engine's Random: numbers from a seeded generator. The seed starts at 0 so that
// runs repeat; setting Random.seed starts the sequence over from that seed.
namespace UnityEngine
{
	public static class Random
	{
		static int currentSeed;
		static System.Random generator = new System.Random(0);

		public static int seed
		{
			get { return currentSeed; }
			set
			{
				currentSeed = value;
				generator = new System.Random(value);
			}
		}

		// min included, max excluded; min when the range is empty.
		public static int Range(int min, int max)
		{
			return max > min ? generator.Next(min, max) : min;
		}

		// Both ends included.
		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		// 0 to 1, both included.
		public static float value
		{
			get { return (float)(generator.Next(0, (1 << 24) + 1) / (double)(1 << 24)); }
		}
	}
}
