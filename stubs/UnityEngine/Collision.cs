// Stand-in for the Unity engine: Collision and ContactPoint (built by the host that delivers OnCollisionEnter/Exit).
namespace UnityEngine
{
	public struct ContactPoint
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public Collider thisCollider { get; set; }
		public Collider otherCollider { get; set; }
	}

	public class Collision
	{
		public Collision() { contacts = new ContactPoint[0]; }
		// A contact of `self` with `other`, at the other's position.
		public Collision(Collider self, Collider other)
		{
			collider = other;
			contacts = new ContactPoint[] { new ContactPoint { point = other.transform.position, normal = Vector3.up, thisCollider = self, otherCollider = other } };
		}

		public Collider collider { get; set; }
		public ContactPoint[] contacts { get; set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
	}
}
