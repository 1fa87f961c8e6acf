/*
 * Serializable settings for one message box: content text, delay, prefab reference and its id, and
 * an anchor name.
 */
using UnityEngine;

/// <summary>
/// message box data structure.
/// </summary>
[System.Serializable]
public class MessageBoxData {
    [TextId]
    public string _content;

    public float _delayTime;

    [HideInInspector]
    public string _messageBoxPrefabId;

    [Late]
    public GameObject _messageBoxPrefab;

    public string _anchorName;
}
