using UnityEngine;

/// <summary>
/// The alert mark shown over a mutant's head; it follows the head slot.
/// </summary>
public class ExclamationMark : MonoBehaviour
{
    public Transform ParentTransform { get; set; }

    void LateUpdate()
    {
        if (ParentTransform)
        {
            transform.position = ParentTransform.position;
        }
    }
}
