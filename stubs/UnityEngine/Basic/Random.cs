// Part of the plain stand-in of the Unity engine: random numbers.
namespace UnityEngine
{
	/// <summary>Random numbers from one fixed-seed generator, so that runs repeat.</summary>
	public static class Random
	{
		private static System.Random generator_ = new System.Random(0);

		/// <summary>An int in min..max-1 (min when max is not above min).</summary>
		public static int Range(int min, int max)
		{
			return max > min ? generator_.Next(min, max) : min;
		}

		/// <summary>A float in min..max.</summary>
		public static float Range(float min, float max)
		{
			return min + (float)generator_.NextDouble() * (max - min);
		}
	}
}
