// Stands in for UnityEngine.HideInInspector: marks a serialized field hidden in the editor.
namespace UnityEngine
{
	public sealed class HideInInspector : System.Attribute { }
}
