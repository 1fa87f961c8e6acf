using UnityEngine;

/// <summary>
/// A blood effect that stays on the body slot it was spawned for.
/// </summary>
public class Blood : MonoBehaviour
{
    public Transform BloodParentTransform { get; set; }

    void LateUpdate()
    {
        if (BloodParentTransform)
        {
            transform.position = BloodParentTransform.position;
        }
    }
}
