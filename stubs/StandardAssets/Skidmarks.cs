// Stand-in for Unity's sample script Skidmarks: nothing draws marks here, so there are none to clear.
using UnityEngine;

public class Skidmarks : MonoBehaviour
{
    public void Clear()
    {
    }
}
