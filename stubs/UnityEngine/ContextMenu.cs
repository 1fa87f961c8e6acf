// Stands in for UnityEngine.ContextMenu: names an editor context-menu command.
namespace UnityEngine
{
	public sealed class ContextMenu : System.Attribute
	{
		public ContextMenu(string name) { }
	}
}
