/*
 * A component that switches itself off on Awake and calls CFlurry.StopSession when destroyed.
 */
using UnityEngine;

public class FlurryBehaviourScript : MonoBehaviour {
	void Awake() {
		enabled = false;
		useGUILayout = false;
	}

	void OnDestroy() {
		CFlurry.StopSession();
	}
}
