using UnityEngine;

/// <summary>
/// The billboard on the start ground; the player's car driving into it raises OnCrash.
/// </summary>
public class BillBoard : MonoBehaviour
{
    public System.Action OnCrash;

    void OnTriggerEnter(Collider other)
    {
        if (OnCrash != null && other.GetComponent<CarController>() != null)
        {
            OnCrash();
        }
    }
}
