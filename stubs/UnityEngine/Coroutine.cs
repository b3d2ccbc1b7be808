// Stand-in for the Unity engine: yield instructions (Coroutine, WaitForSeconds, WaitForEndOfFrame, WaitForFixedUpdate, CustomYieldInstruction).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal enum Kind { Frame, Seconds, EndOfFrame, Fixed, Child, Poll }
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Routine;
		internal string m_MethodName;
		internal object m_Wait;
		internal Kind m_Kind;
		internal int m_WaitFrame;
		internal float m_WaitUntil;
		internal bool m_Done;
		internal Coroutine m_Nested;
		internal readonly List<Coroutine> m_Waiters = new List<Coroutine>();
		internal Coroutine() { }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }
}
