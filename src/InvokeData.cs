/*
 * Serializable pair of a delay and a function name, exposed through read-only properties.
 */
using UnityEngine;

[System.Serializable]
public class InvokeData
{
    [SerializeField]
    public float _delayTime = 0;
    [SerializeField]
    public string _functionName;

    public float DelayTime { get { return _delayTime; } }
    public string FunctionName{get { return _functionName; }}
}
