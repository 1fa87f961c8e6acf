// Stands in for EZ GUI's UIManager (bought package): sits on the UI camera and names it.
using UnityEngine;

public class UIManager : MonoBehaviour
{
	public static Camera mainCamera;

	void Awake() { mainCamera = GetComponent<Camera>(); }
}
