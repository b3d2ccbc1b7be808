// Stand-in for the Unity engine: AsyncOperation (done when the engine finished the work, e.g. a level load).
namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress { get { return isDone ? 1f : 0f; } }
	}
}
