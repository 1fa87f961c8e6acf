using UnityEngine;

/// <summary>
/// Sends the helicopter in each time the player passes the next born point of the level, while no
/// aircraft is already in the scene. The idle helicopter waits under this manager.
/// </summary>
public class AircraftManager : MonoBehaviour
{
    private static AircraftManager _instance = null;
    public static AircraftManager Instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType(typeof(AircraftManager)) as AircraftManager;
            return _instance;
        }
    }

    public GameObject _helicopterPrefab;
    public HelicopterData _helicopterData;

    private float[] _bornPoints;
    private int _bornIndex;
    private GameObject _rootObj;
    private HelicopterAI _helicopter;

    public GameObject RootObj { get { return _rootObj; } }
    public HelicopterAI Helicopter { get { return _helicopter; } }

    void Awake()
    {
        _instance = this;
    }

    public void Init(float[] bornPoints)
    {
        _bornPoints = bornPoints;

        // Flying aircraft live under the level root, in the same space as the player.
        if (_rootObj == null)
        {
            _rootObj = new GameObject("Aircrafts");
        }
        _rootObj.transform.parent = Game.Instance.LevelRootTransform;

        if (_helicopter == null)
        {
            GameObject go = Instantiate(_helicopterPrefab) as GameObject;
            _helicopter = go.GetComponent<HelicopterAI>();
            _helicopter.AircraftType = AircraftTypes.Helicopter;
            _helicopter.Data = _helicopterData;
            _helicopter.Init();
        }

        _bornIndex = 0;
    }

    public void Reset()
    {
        _bornIndex = 0;
        if (_helicopter)
        {
            _helicopter.Reset();
        }
    }

    public bool IsHaveAircraftInScene()
    {
        return _helicopter && _helicopter.State != HelicopterAI.EState.Idle;
    }

    void Update()
    {
        // A turn already laid on the road is let pass first: the helicopter cancels the turns to come.
        if (Game.Instance.IsPause() || Game.Instance.gameState != Game.GameState.GS_Play ||
            _bornPoints == null || _bornIndex >= _bornPoints.Length || IsHaveAircraftInScene() ||
            Game.Instance.CurLevel.NextTurn != null || Game.Instance.CurLevel.IsInCorner())
            return;

        CarController player = Game.Instance.Player;
        if (player.SelfCarState.Distance >= _bornPoints[_bornIndex])
        {
            ++_bornIndex;

            // It comes in from behind the car, on the ground, and climbs to hover height before
            // chasing.
            _helicopter.transform.parent = _rootObj.transform;
            _helicopter.InitPosition(player.transform.localPosition - Vector3.forward * _helicopterData._keepDistanceFromTarget);
            _helicopter.ChangeState(HelicopterAI.EState.Prepare);
            Game.Instance.CurLevel.IsHelicopterActive = true;
        }
    }
}
