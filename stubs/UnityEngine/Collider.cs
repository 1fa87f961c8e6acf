// Stand-in for UnityEngine.Collider: base of the shapes that Physics tests.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		Rigidbody _body;
		int _bodyAt = -1;

		// The Rigidbody on this object or the nearest parent that has one; looked up again when the scene has changed.
		public Rigidbody attachedRigidbody
		{
			get
			{
				if (_bodyAt == GameObject._version) return _body;
				_bodyAt = GameObject._version;
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody rb = t.GetComponent<Rigidbody>();
					if (rb) return _body = rb;
				}
				return _body = null;
			}
		}
	}
}
