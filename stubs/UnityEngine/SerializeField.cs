// Stands in for UnityEngine.SerializeField: a private field that is still serialized (kept by Instantiate).
namespace UnityEngine
{
	public sealed class SerializeField : System.Attribute { }
}
