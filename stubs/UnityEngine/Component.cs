// Stands in for UnityEngine.Component: something attached to a GameObject, with Unity's shortcut properties.
namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject _gameObject;

		public GameObject gameObject { get { return _gameObject; } }
		public Transform transform { get { return _gameObject.transform; } }
		public override string name { get { return _gameObject.name; } set { _gameObject.name = value; } }
		public string tag { get { return _gameObject.tag; } set { _gameObject.tag = value; } }

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }

		public T GetComponent<T>() where T : Component { return _gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() where T : Component { return _gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() where T : Component { return _gameObject.GetComponentsInChildren<T>(); }

		public void SendMessage(string methodName, object value) { _gameObject.SendMessage(methodName, value); }

		// Engine hooks: added to a scene object, its object turned active or inactive.
		internal virtual void OnAdded() { }
		internal virtual void OnActivated() { }
		internal virtual void OnDeactivated() { }

		internal override void DestroyNow()
		{
			if (_destroyed) return;
			OnDeactivated();
			_gameObject._components.Remove(this);
			GameObject._version++;
			_destroyed = true;
		}
	}
}
