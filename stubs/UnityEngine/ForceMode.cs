// Stand-in for UnityEngine.ForceMode: how Rigidbody.AddForce's value is applied.
namespace UnityEngine
{
	public enum ForceMode { Force, Acceleration, Impulse }
}
