// Stand-in for Unity's sample script CombineChildren: nothing is rendered here, so no meshes are
// combined and the children keep their own renderers.
using UnityEngine;

public class CombineChildren : MonoBehaviour
{
    public void SwitchToOriginalRenderer()
    {
    }
}
