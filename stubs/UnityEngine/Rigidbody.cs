// Stand-in for the Unity engine: Rigidbody (no simulation: forces change the kept velocity only).
namespace UnityEngine
{
	public class Rigidbody : Component
	{
		bool m_Sleeping;
		public Vector3 velocity { get; set; }

		public void AddForce(Vector3 force) { velocity += force * Time.fixedDeltaTime; m_Sleeping = false; }
		public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z)); }
		public bool IsSleeping() { return m_Sleeping; }
		public void Sleep() { m_Sleeping = true; velocity = Vector3.zero; }
		public void WakeUp() { m_Sleeping = false; }
	}
}
