/*
 * OnSignal hands the assigned objectToDestroy to Spawner.Destroy.
 */
using UnityEngine;

public class DestroyObject : MonoBehaviour
{
    public GameObject objectToDestroy;

    public void OnSignal()
    {
        Spawner.Destroy(objectToDestroy);
    }
}
