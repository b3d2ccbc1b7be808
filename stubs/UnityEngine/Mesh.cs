// Stand-in for the Unity engine: Mesh and MeshFilter (no geometry, nothing is drawn).
namespace UnityEngine
{
	public class Mesh : Object { }

	public class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }
		public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
	}
}
