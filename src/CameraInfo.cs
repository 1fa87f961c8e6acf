/*
 * Serializable holder for one camera setting, a far clipping distance that defaults to 350.
 */
using UnityEngine;

[System.Serializable]
public class CameraInfo
{
	public float _clippingPlaneFar = 350;
}
