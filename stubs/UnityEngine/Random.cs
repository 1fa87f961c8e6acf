// Stand-in for UnityEngine.Random: seeded random numbers.
namespace UnityEngine
{
	public static class Random
	{
		static int _seed = System.Environment.TickCount;
		static System.Random _rng = new System.Random(_seed);

		public static int seed
		{
			get { return _seed; }
			set { _seed = value; _rng = new System.Random(value); }
		}

		/// <summary>
		/// NextDouble never returns 1, unlike Unity, whose value and float Range include both ends.
		/// </summary>
		public static float value { get { return (float)_rng.NextDouble(); } }

		public static float Range(float min, float max) { return min + (max - min) * value; }
		public static int Range(int min, int max) { return max > min ? _rng.Next(min, max) : min; }

		public static Vector3 insideUnitSphere
		{
			get
			{
				Vector3 v;
				do v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
				while (v.sqrMagnitude > 1f);
				return v;
			}
		}

		public static Vector2 insideUnitCircle
		{
			get
			{
				Vector2 v;
				do v = new Vector2(Range(-1f, 1f), Range(-1f, 1f));
				while (v.sqrMagnitude > 1f);
				return v;
			}
		}
	}
}
