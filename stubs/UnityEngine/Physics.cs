// Stand-in for the Unity engine: Physics and RaycastHit (no simulation: rays hit what the host says is under the pointer, else nothing).
namespace UnityEngine
{
	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Collider collider { get; set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public static class Physics
	{
		// Host: the collider under the pointer while a tap lasts.
		public static Collider PointerHit { get; set; }

		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
		{
			bool under = PointerHit != null && PointerHit.gameObject.activeInHierarchy;
			hit = under ? new RaycastHit { collider = PointerHit, point = PointerHit.transform.position } : default(RaycastHit);
			return under;
		}
	}
}
