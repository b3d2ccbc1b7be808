// Stand-in for the Unity engine: AnimationCurve and Keyframe (Hermite evaluation between keys, clamped ends).
namespace UnityEngine
{
	public struct Keyframe
	{
		public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }
		public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
		public float time { get; set; }
		public float value { get; set; }
		public float inTangent { get; set; }
		public float outTangent { get; set; }
	}

	public class AnimationCurve
	{
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
		public AnimationCurve() : this(new Keyframe[0]) { }

		Keyframe[] m_Keys;
		public Keyframe[] keys { get { return (Keyframe[])m_Keys.Clone(); } set { m_Keys = value != null ? (Keyframe[])value.Clone() : new Keyframe[0]; System.Array.Sort(m_Keys, (a, b) => a.time.CompareTo(b.time)); } }
		public int length { get { return m_Keys.Length; } }

		public float Evaluate(float t)
		{
			int n = m_Keys.Length;
			if (n == 0) return 0f;
			// Times before the first key or after the last always give that end key's value here,
			// while Unity applies the curve's preWrapMode and postWrapMode, so a Loop or PingPong
			// curve repeats there instead.
			if (t <= m_Keys[0].time) return m_Keys[0].value;
			if (t >= m_Keys[n - 1].time) return m_Keys[n - 1].value;
			int i = 0;
			while (t > m_Keys[i + 1].time) i++;
			Keyframe a = m_Keys[i], b = m_Keys[i + 1];
			float dt = b.time - a.time;
			if (dt <= 0f) return b.value;
			if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
			float s = (t - a.time) / dt, s2 = s * s, s3 = s2 * s;
			return (2f * s3 - 3f * s2 + 1f) * a.value + (s3 - 2f * s2 + s) * dt * a.outTangent + (-2f * s3 + 3f * s2) * b.value + (s3 - s2) * dt * b.inTangent;
		}
	}
}
