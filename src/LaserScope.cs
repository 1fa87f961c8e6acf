/*
 * Draws a pulsing, scrolling laser line from this object toward the firepower system's attack
 * target, and places a pointer object where a raycast hits. Init stores the system, finds the
 * pointer child, starts a coroutine that slowly randomizes the scroll direction factor and minimum
 * width, and then disables the component. LockingTarget turns the component and line on, while
 * Reset and Attack turn the line and pointer off. Update reads the target position every frame, so
 * Init must come first.
 */
using UnityEngine;
using System.Collections;

public class LaserScope : MonoBehaviour, IWeaponCommand {
    LaserScopeData _data;
    public LaserScopeData Data {
        get { return _data; }
        set { _data = value; }
    }
    private GameObject _pointer;
    private FirepowerSystem _firepowerSystem;
    private LineRenderer _lRenderer;
    private float _aniDir = 1;
    void Awake() {
        _lRenderer = gameObject.GetComponent<LineRenderer>();
    }
    bool _coroutineRunning = false;
    public IEnumerator ChoseNewAnimationTargetCoroutine() {
        while (true) {
            // Blends 10% toward a random value between 0.5 and 1.5, so from 1 with a draw of 1.5
            // it becomes 1.05; the value stays within 0.5–1.5.
            _aniDir = _aniDir * 0.9f + Random.Range(0.5f, 1.5f) * 0.1f;
            yield return null;

            Data._minWidth = Data._minWidth * 0.8f + Random.Range(0.1f, 1.0f) * 0.2f;
            // Waits between 0 and 2 seconds, since 1 + value*2 - 1 equals value*2.
            yield return new WaitForSeconds(1 + Random.value * 2 - 1);
        }
    }

    // Update is called once per frame
    void Update() {


        // animation of the main texture, assume scrolling left to right.
        Vector2 offset = renderer.material.mainTextureOffset;
        offset.x += Time.deltaTime * _aniDir * Data._scrollSpeed;
        renderer.material.mainTextureOffset = offset;
        // animation of the noise, assume scrolling left to right.
        renderer.material.SetTextureOffset("_NoiseTex", new Vector2(-Time.time * _aniDir * Data._scrollSpeed, 0));


        // pulsating line width appearance.
        float width = Mathf.PingPong(Time.time * Data._pulseSpeed, 1);
        // PingPong swings from 0 to 1 and back; with _minWidth 0.3, a phase of 0.1 and _maxWidth
        // 2, the width is 0.6.
        width = Mathf.Max(Data._minWidth, width) * Data._maxWidth;
        _lRenderer.SetWidth(width, width);

        // handle dynamic hit point.
        Vector3 targetDirWorld = _firepowerSystem.AttackTargetPos - transform.position;
        targetDirWorld.Normalize();
        RaycastHit hitInfo = new RaycastHit();
        Physics.Raycast(transform.position, targetDirWorld, out hitInfo);

        Vector3 targetDirLocal = transform.InverseTransformPoint(_firepowerSystem.AttackTargetPos);
        targetDirLocal.Normalize();
        if (hitInfo.transform) {
            // there is an obstacle in between.
            if (_pointer) {
                _pointer.renderer.enabled = true;
                // Moves the pointer 1% of the way back toward the scope so it sits just off the
                // hit surface.
                _pointer.transform.position = hitInfo.point + (transform.position - hitInfo.point) * 0.01f;
                _pointer.transform.rotation = Quaternion.LookRotation(hitInfo.normal, transform.up);
                Vector3 angle = _pointer.transform.eulerAngles;
                angle.x = 90;
                _pointer.transform.eulerAngles = angle;
            }
            // With a pointer the line stops just short of the hit; without one it extends to twice
            // the hit distance.
            _lRenderer.SetPosition(1, _pointer ? 0.99f * hitInfo.distance * targetDirLocal : hitInfo.distance * targetDirLocal * 2);
            renderer.material.mainTextureScale = new Vector2(0.1f * hitInfo.distance, renderer.material.mainTextureScale.y);
            renderer.material.SetTextureScale("_NoiseTex", new Vector2(0.1f * hitInfo.distance * Data._noiseSize, Data._noiseSize));
        }
        else {
            if (_pointer)
                _pointer.renderer.enabled = false;

            // no obstacle.
            float distance = 200;
            _lRenderer.SetPosition(1, distance * targetDirLocal);
            renderer.material.mainTextureScale = new Vector2(0.1f * distance, renderer.material.mainTextureScale.y);
            renderer.material.SetTextureScale("_NoiseTex", new Vector2(0.1f * distance * Data._noiseSize, Data._noiseSize));
        }
    }

    public void LockingTarget() {
        enabled = true;
        _lRenderer.enabled = true;
    }

    public void Reset() {
        enabled = false;
        _lRenderer.enabled = false;
        _pointer.renderer.enabled = false;
    }

    public void Attack() {
        enabled = false;
        _lRenderer.enabled = false;
        _pointer.renderer.enabled = false;
    }

    public void Init(FirepowerSystem fs) {
        _firepowerSystem = fs;
        _pointer = transform.FindChild(Data._pointerName).gameObject;

        // Keeps repeated Init calls from starting a second animation coroutine.
        if (!_coroutineRunning) {
            _coroutineRunning = true;
            StartCoroutine(ChoseNewAnimationTargetCoroutine());
        }
        Reset();
    }
}
