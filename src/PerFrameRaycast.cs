/*
 * Casts a ray forward from this object every frame and keeps the latest hit for GetHitInfo.
 */
using UnityEngine;

public class PerFrameRaycast : MonoBehaviour {
    
    RaycastHit hitInfo;

    Transform tr;

    void Awake()
    {
        tr = transform;
    }
    
    void Update()
    {
        hitInfo = new RaycastHit();
        Physics.Raycast(tr.position, tr.forward, out hitInfo);
    }
    
    public RaycastHit GetHitInfo()
    {
        return this.hitInfo;
    }

}
