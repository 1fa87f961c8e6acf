// Stand-in for UnityEngine.KeyCode: the keys the game reads (Android back and menu).
namespace UnityEngine
{
	public enum KeyCode { Escape = 27, Menu = 319 }
}
