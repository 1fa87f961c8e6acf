/*
 * Keeps a single sky object following the main camera at a quality-dependent offset, and shows its
 * side panels only while the player's car is auto-cornering. Awake caches the Front, Left and
 * Right children and hides the sides; Start fetches the camera and car, which Update then uses
 * every frame. ChangeSky swaps the shared material on all three panels.
 */
using UnityEngine;

public class SimpleSky : MonoBehaviour {
    static SimpleSky _instance;

    public Vector3[] _offsets;
    // Singleton accessor
    public static SimpleSky Instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType(typeof(SimpleSky)) as SimpleSky;
            }
            return _instance;
        }
    }

    private Vector3 _offset = Vector3.zero;
    public Vector3 Offset {
        get { return _offset; }
    }

    // Use this for initialization
    void Awake() {
        // A second instance only logs an error, and its Awake still runs.
        if (Instance.GetInstanceID() != GetInstanceID()) {
            Debug.LogError("Error -- duplicate instance: " + name);
        }

        // Needs one offset per quality level, since the current level is used as the array index.
        _offset = _offsets[QualitySettings.GetQualityLevel()];
        _front = transform.FindChild("Front");
        _left = transform.FindChild("Left");
        _left.renderer.enabled = false;
        _right = transform.FindChild("Right");
        _right.renderer.enabled = false;
    }

    void Start() {
        _transCamera = Game.Instance.MainCamera.transform;
        _car = Game.Instance.Player;
    }

    Transform _transCamera;
    Transform _front;
    Transform _left;
    Transform _right;
    CarController.CarCorneringState _previousCarCornerState;
    CarController _car;
    // Update is called once per frame
    void Update() {
        transform.localPosition = _transCamera.localPosition + _offset;

        // Panel visibility is changed only when the cornering state changes, not on every frame.
        if (_car.CorneringState != _previousCarCornerState) {
            if (_car.CorneringState == CarController.CarCorneringState.AutoCornering) {
                _left.renderer.enabled = true;
                _right.renderer.enabled = true;
            }
            else {
                _left.renderer.enabled = false;
                _right.renderer.enabled = false;
            }
            _previousCarCornerState = _car.CorneringState;
        }
    }

    public void ChangeSky(Material material) {
        _front.renderer.sharedMaterial = material;
        _left.renderer.sharedMaterial = material;
        _right.renderer.sharedMaterial = material;
    }

    public void Reset() {
        _left.renderer.enabled = false;
        _right.renderer.enabled = false;
        // Places the side panels from offset.z: with 50, the left panel sits at (-50, 0, -50) and
        // the right at (50, 0, -50).
        _left.localPosition = new Vector3(-_offset.z, 0, -_offset.z);
        _right.localPosition = new Vector3(_offset.z, 0, -_offset.z);
    }
    public void Hide() {
      _left.renderer.enabled = false;
      _right.renderer.enabled = false;
      _front.renderer.enabled = false;
    }

    public void Show() {
      _front.renderer.enabled = true;
    }
}
