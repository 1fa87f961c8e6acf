using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Object pool: Spawn reuses a despawned copy of a cached prefab or instantiates a new one, under the
/// game's spawn pool root; Destroy deactivates a cached copy and keeps it for the next Spawn. Copies
/// of other prefabs are destroyed for real, so each Spawn of them is a fresh copy.
/// </summary>
public class Spawner : MonoBehaviour
{
    public static Spawner spawner;

    public GameObject[] _caches;

    // prefab -> its despawned copies; copy -> its prefab
    private Dictionary<GameObject, Stack<GameObject>> _freeLists = new Dictionary<GameObject, Stack<GameObject>>();
    private Dictionary<GameObject, GameObject> _prefabs = new Dictionary<GameObject, GameObject>();

    void Awake()
    {
        spawner = this;
    }

    public static GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        if (prefab == null)
            return null;

        GameObject go = null;
        Stack<GameObject> freeList;
        if (spawner._freeLists.TryGetValue(prefab, out freeList))
        {
            // Copies destroyed with their pool root (a level unload) are dropped here.
            while (go == null && freeList.Count > 0)
            {
                go = freeList.Pop();
            }
        }

        if (go == null)
        {
            go = Instantiate(prefab) as GameObject;
            go.name = prefab.name;
            if (System.Array.IndexOf(spawner._caches, prefab) >= 0)
                spawner._prefabs[go] = prefab;
        }

        Transform trans = go.transform;
        trans.parent = Game.Instance.SpawnPoolRoot;
        trans.position = position;
        trans.rotation = rotation;
        go.SetActiveRecursively(true);
        return go;
    }

    public static void Destroy(GameObject go)
    {
        GameObject prefab;
        // Objects that did not come from Spawn are destroyed for real.
        if (go == null || !spawner._prefabs.TryGetValue(go, out prefab))
        {
            Object.Destroy(go);
            return;
        }

        go.SetActiveRecursively(false);
        go.transform.parent = Game.Instance.SpawnPoolRoot;

        Stack<GameObject> freeList;
        if (!spawner._freeLists.TryGetValue(prefab, out freeList))
        {
            freeList = new Stack<GameObject>();
            spawner._freeLists.Add(prefab, freeList);
        }
        if (!freeList.Contains(go))
        {
            freeList.Push(go);
        }
    }
}
