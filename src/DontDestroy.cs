using UnityEngine;

/// <summary>
/// Allow gameObject to not get destroyed between scenes.
/// </summary>
public class DontDestroy : MonoBehaviour
{
    //--------------MonoBehaviour Functions-------------------//
    void Awake()
    {
        // Unity applies this only to root objects, so this must sit on a root object.
        DontDestroyOnLoad(transform.gameObject);
    }
}
