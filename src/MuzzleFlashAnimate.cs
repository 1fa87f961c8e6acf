/*
 * Keeps a flash object hidden until it is activated, then on each unpaused frame randomizes its
 * scale (0.5–1.5 times ScaleFactor) and its z rotation (0–90 degrees), optionally hiding itself
 * after _autoDisableTime.
 */
using UnityEngine;

public class MuzzleFlashAnimate : MonoBehaviour {
    public float _scaleFactor = 1;
    public float ScaleFactor {
        get { return _scaleFactor; }
        set { _scaleFactor = value; }
    }

    public bool _autoDisable;

    public float _autoDisableTime = 0.6f;

    private float _elapsedTime;

    private Vector3 _angle = Vector3.zero;

    void OnEnable() {
        if (_autoDisable) {
            // Restarts the timer on every activation so each flash lasts the full
            // _autoDisableTime, 0.6 seconds by default.
            _elapsedTime = 0;
        }
    }

    void Awake() {
        gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update() {
        if (Game.Instance.IsPause()) {
            return;
        }

        transform.localScale = Vector3.one * Random.Range(0.5f, 1.5f) * _scaleFactor;
        _angle.z = Random.Range(0f, 90f);
        transform.localEulerAngles = _angle;

        if (_autoDisable) {
            _elapsedTime += Time.deltaTime;

            if (_elapsedTime >= _autoDisableTime) {
                gameObject.SetActive(false);
            }
        }
    }
}
