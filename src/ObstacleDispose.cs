/*
 * Pairs an obstacle prefab with a Transform for its position, both exposed read-only.
 */
using UnityEngine;

[System.Serializable]
public class ObstacleDispose
{
	public Transform _position;
	public GameObject _obstaclePrefab;


	public GameObject ObstaclePrefab	{ get { return _obstaclePrefab; } }
	public Transform Position			{ get { return _position; } }
}
