using UnityEngine;

/// <summary>
/// Builds an obstacle pattern: each obstacle prefab is instantiated under its place on the pattern.
/// </summary>
public class ObstacleCreater : MonoBehaviour
{
    public ObstacleDispose[] _obstacles;

    public ObstacleDispose[] Obstacles
    {
        get { return _obstacles; }
    }

    void Awake()
    {
        foreach (ObstacleDispose dispose in _obstacles)
        {
            if (dispose.ObstaclePrefab != null && dispose.Position != null)
            {
                // The copy keeps the prefab's local pose, which ObstacleController.Reset returns to.
                Transform prefabTrans = dispose.ObstaclePrefab.transform;
                Transform trans = (Instantiate(dispose.ObstaclePrefab) as GameObject).transform;
                trans.parent = dispose.Position;
                trans.localPosition = prefabTrans.localPosition;
                trans.localRotation = prefabTrans.localRotation;
            }
        }
    }
}
