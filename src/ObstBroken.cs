/*
 * Adds an event to "Take 001" that deactivates and destroys this object.
 */
using UnityEngine;

public class ObstBroken : MonoBehaviour {
	
	void Start() {
		Utils.AddAnimationEvent(animation, "Take 001", "DestoryMe");
	}

	void DestoryMe() {
		gameObject.SetActiveRecursively(false);
		Destroy(gameObject);
	}
}
