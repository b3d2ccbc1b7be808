// Stand-in for the Unity engine: Random.
namespace UnityEngine
{
	public static class Random
	{
		/// <summary>
		/// A given seed produces the System.Random sequence, not the sequence Unity's own generator
		/// produces for that seed.
		/// </summary>
		static int s_seed = System.Environment.TickCount;
		static System.Random s_rnd = new System.Random(s_seed);

		public static int seed { get { return s_seed; } set { s_seed = value; s_rnd = new System.Random(value); } }
		public static float value { get { return (float)(s_rnd.Next(0, 16777217) / 16777216.0); } }
		public static float Range(float min, float max) { return min + (max - min) * value; }
		public static int Range(int min, int max) { return min >= max ? min : s_rnd.Next(min, max); }
		public static Vector2 insideUnitCircle
		{
			get { while (true) { Vector2 v = new Vector2(Range(-1f, 1f), Range(-1f, 1f)); if (v.sqrMagnitude <= 1f) return v; } }
		}
		public static Vector3 insideUnitSphere
		{
			get { while (true) { Vector3 v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); if (v.sqrMagnitude <= 1f) return v; } }
		}
		public static Vector3 onUnitSphere
		{
			get { while (true) { Vector3 v = insideUnitSphere; if (v.sqrMagnitude > 1E-06f) return v.normalized; } }
		}
		public static Quaternion rotation { get { return Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f)); } }
	}
}
