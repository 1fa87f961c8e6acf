using UnityEngine;

/// <summary>
/// Gives a spawned effect back to the Spawner lifeTime seconds after it is enabled.
/// </summary>
public class AutoDestoryObject : MonoBehaviour
{
    public float lifeTime = 1f;

    private float _time;

    void OnEnable()
    {
        _time = 0f;
    }

    void Update()
    {
        // lifeTime is read every frame, since spawners set it after the effect is enabled.
        _time += Time.deltaTime;
        if (_time >= lifeTime)
        {
            Spawner.Destroy(gameObject);
        }
    }
}
