using UnityEngine;

/// <summary>
/// A mutant shattered by the car: the pieces go back together and fly off along the car's heading,
/// pushed by the car's momentum.
/// </summary>
public class FragmentDie : MonoBehaviour
{
    /// <summary>
    /// Speed given to a piece per unit of car momentum (speed × mass).
    /// </summary>
    public float _speedPerMomentum = 0.0005f;
    public float _spread = 0.5f;

    private Rigidbody[] _pieces;
    private Vector3[] _localPositions;
    private Quaternion[] _localRotations;

    void Awake()
    {
        _pieces = GetComponentsInChildren<Rigidbody>();
        _localPositions = new Vector3[_pieces.Length];
        _localRotations = new Quaternion[_pieces.Length];
        for (int i = 0; i < _pieces.Length; ++i)
        {
            _localPositions[i] = _pieces[i].transform.localPosition;
            _localRotations[i] = _pieces[i].transform.localRotation;
        }
    }

    public void SwitchOn(Vector3 forward, float momentum)
    {
        float speed = momentum * _speedPerMomentum;
        for (int i = 0; i < _pieces.Length; ++i)
        {
            _pieces[i].transform.localPosition = _localPositions[i];
            _pieces[i].transform.localRotation = _localRotations[i];

            // Each piece leaves forward, tilted up and to a random side.
            Vector3 dir = forward + new Vector3(Random.Range(-_spread, _spread), Random.Range(0f, _spread), Random.Range(-_spread, _spread));
            _pieces[i].velocity = dir.normalized * speed;
        }
    }
}
