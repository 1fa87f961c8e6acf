/*
 * Serializable data pairing a target transform with direction, speed and an enable flag.
 */
using UnityEngine;
using System;

[Serializable]
public class ObjInfo
{
    public Transform _targetObjTR;
    public Vector3 _dir = Vector3.zero;
    public float _speed;
    public bool _enable;
}
