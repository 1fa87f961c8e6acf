/*
 * Resets the world rotation to identity every frame, so the object stays unrotated whatever its
 * parent does.
 */
using UnityEngine;

public class SyncParentPosition : MonoBehaviour
{
    Transform _myTR;

    void Start()
    {
        _myTR = transform;
    }

    void Update()
    {
        _myTR.rotation = Quaternion.identity;
    }
}
