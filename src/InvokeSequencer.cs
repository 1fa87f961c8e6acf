using UnityEngine;

/// <summary>
/// Calls a script's methods by name, each at its own delay after StartInvoke, as a timed
/// sequence (a pickup panel's show, use and dismiss steps, for example).
/// </summary>
public class InvokeSequencer : MonoBehaviour {
    public MonoBehaviour scriptWithMethodToInvoke;
    public InvokeData[] _invokeDatas;

    private float _endTime;

    public void StartInvoke() {
        float last = 0;
        foreach (InvokeData data in _invokeDatas) {
            scriptWithMethodToInvoke.Invoke(data.FunctionName, data.DelayTime);
            last = Mathf.Max(last, data.DelayTime);
        }
        _endTime = Time.time + last;
    }

    /// <summary>
    /// Seconds until the last step of the running sequence, 0 when none is running.
    /// </summary>
    public float GetSurplusTime() {
        return Mathf.Max(0, _endTime - Time.time);
    }
}
