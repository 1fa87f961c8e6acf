using UnityEngine;

/// <summary>
/// Effect prefabs and curves of a run: the car's scratch, nitrogen and tyre smoke effects, the
/// cornering curves, and the marks and pieces of obstacles the car hits.
/// </summary>
public class EffectManager : MonoBehaviour
{
    public static EffectManager instance;

    public GameObject _scratchEffectPrefab;
    /// <summary>
    /// Nitrogen flames indexed by the player's nitrogen level.
    /// </summary>
    public GameObject[] _NOSEffectPrefabs;
    public GameObject _tyreSmokeEffectPrefab;
    /// <summary>
    /// Mark an obstacle leaves on the ground; its length grows by _scratchLengthPerSpeed per unit
    /// of the obstacle's forward speed.
    /// </summary>
    public GameObject _groundScratchPrefab;
    public float _scratchLengthPerSpeed = 0.05f;
    /// <summary>
    /// Pieces of a broken obstacle, indexed by ObstacleController.ObstaclePositionMode.
    /// </summary>
    public GameObject[] _obstacleBrokenPrefabs;

    /// <summary>
    /// Car roll and drift through a turn, by the part of the turn passed (0 to 1).
    /// </summary>
    public AnimationCurve CornerTiltingCurveNormal;
    public AnimationCurve CornerDriftingCurve;

    private Transform _levelRoot;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Binds the manager to the level just built; obstacle effects are placed under its root.
    /// </summary>
    public void Init()
    {
        _levelRoot = Game.Instance.LevelRootTransform;
    }

    public GameObject GetScratchEffect()
    {
        return Instantiate(_scratchEffectPrefab) as GameObject;
    }

    public GameObject GetNOSEffect(int level)
    {
        return _NOSEffectPrefabs[level];
    }

    public GameObject GetTyreSmokeEffect()
    {
        return _tyreSmokeEffectPrefab;
    }

    /// <summary>
    /// Leaves a mark on the ground under a hit obstacle, stretched along the road by its speed.
    /// </summary>
    public void AddScratchEffectWithGround(Transform obstacle, Vector3 localPosition, float speedZ)
    {
        GameObject mark = Spawner.Spawn(_groundScratchPrefab, obstacle.position, _levelRoot.rotation);
        Transform trans = mark.transform;
        trans.parent = _levelRoot;
        trans.localPosition = new Vector3(localPosition.x, 0f, localPosition.z);
        trans.localScale = new Vector3(1f, 1f, Mathf.Max(1f, speedZ * _scratchLengthPerSpeed));
    }

    /// <summary>
    /// Breaks an obstacle hit head-on: the pieces of its lane layout appear where it stood,
    /// mirrored to the side the car hit it from.
    /// </summary>
    public void AddObstacleBrokenEffect(Transform obstacle, Vector3 relativePos, ObstacleController.ObstaclePositionMode posMode, float carRatio)
    {
        GameObject broken = Instantiate(_obstacleBrokenPrefabs[(int)posMode]) as GameObject;
        Transform trans = broken.transform;
        trans.parent = _levelRoot;
        trans.localPosition = relativePos;
        trans.localRotation = Quaternion.identity;
        trans.localScale = new Vector3(carRatio < 0 ? -1f : 1f, 1f, 1f);
    }
}
