// Stand-in for the Unity engine: placeholder until the engine stand-in lands.
namespace UnityEngine
{
	public class Object { }
}
