// Stand-in for UnityEngine.Collision: the other side of a contact, given to OnCollisionEnter.
namespace UnityEngine
{
	public class Collision
	{
		public Collider collider;

		public GameObject gameObject { get { return collider.gameObject; } }
	}
}
