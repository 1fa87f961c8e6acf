using UnityEngine;

public static class Utils
{
    #region Transforms
    /// <summary>
    /// Hangs child under parent with its local position, rotation and scale kept as they were.
    /// </summary>
    public static void SetParent(Transform child, Transform parent)
    {
        Vector3 pos = child.localPosition;
        Quaternion rot = child.localRotation;
        Vector3 scale = child.localScale;
        child.parent = parent;
        child.localPosition = pos;
        child.localRotation = rot;
        child.localScale = scale;
    }

    public static void SetParent(GameObject child, Transform parent)
    {
        SetParent(child.transform, parent);
    }

    /// <summary>
    /// Puts go on the slot: under it, at its origin, turned and sized as the slot.
    /// </summary>
    public static void BindToSlot(GameObject go, Transform slot)
    {
        go.transform.parent = slot;
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Takes every child off slot; they stay in the scene, as a weapon's model that is mounted again later.
    /// </summary>
    public static void ClearChild(Transform slot)
    {
        while (slot.GetChildCount() > 0)
        {
            slot.GetChild(0).parent = null;
        }
    }

    /// <summary>
    /// Destroys every node called name below go, at any depth.
    /// </summary>
    public static void DestroyNodeByName(GameObject go, string name)
    {
        foreach (Transform child in go.transform)
        {
            if (child.name == name)
            {
                Object.Destroy(child.gameObject);
            }
            else
            {
                DestroyNodeByName(child.gameObject, name);
            }
        }
    }

    /// <summary>
    /// Reports an object that has no BoxCollider, which the game's collision checks need.
    /// </summary>
    public static void CheckAndDisplayBoxCollder(GameObject go)
    {
        if (go.GetComponent<BoxCollider>() == null)
        {
            Debug.LogError(go.name + " has no BoxCollider");
        }
    }

    /// <summary>
    /// Calls functionName on the animated object when the clip reaches frame; without a frame, at
    /// the clip's end.
    /// </summary>
    public static void AddAnimationEvent(Animation anim, string clipName, string functionName, int frame)
    {
        AnimationClip clip = anim[clipName].clip;
        AddAnimationEvent(clip, functionName, frame / clip.frameRate);
    }

    public static void AddAnimationEvent(Animation anim, string clipName, string functionName)
    {
        AnimationClip clip = anim[clipName].clip;
        AddAnimationEvent(clip, functionName, clip.length);
    }

    static void AddAnimationEvent(AnimationClip clip, string functionName, float time)
    {
        AnimationEvent animEvent = new AnimationEvent();
        animEvent.functionName = functionName;
        animEvent.time = time;
        clip.AddEvent(animEvent);
    }
    #endregion

    #region Maths
    public static Vector3 Abs(Vector3 v)
    {
        return new Vector3(Mathf.Abs(v.x), Mathf.Abs(v.y), Mathf.Abs(v.z));
    }

    /// <summary>
    /// An angle in degrees read the short way round (350 is -10) and limited to min..max. An angle
    /// already inside comes back unchanged.
    /// </summary>
    public static float ClampAngle(float angle, float min, float max)
    {
        float a = angle % 360f;
        if (a > 180f)
        {
            a -= 360f;
        }
        else if (a < -180f)
        {
            a += 360f;
        }
        if (a >= min && a <= max)
        {
            return angle;
        }
        return Mathf.Clamp(a, min, max);
    }

    public static float GetSlopeByTwoPoints(float x0, float y0, float x1, float y1)
    {
        return (y1 - y0) / (x1 - x0);
    }

    public static float GetPerpendicularSlope(float slope)
    {
        return -1f / slope;
    }

    /// <summary>
    /// Solves a*x*x + b*x + c = 0. False when it has no real root; x1 is the root with
    /// +sqrt(b*b - 4*a*c), x2 the one with -sqrt, and a linear equation gives its root in both.
    /// </summary>
    public static bool QuadraticFunction(out float x1, out float x2, float a, float b, float c)
    {
        x1 = float.NaN;
        x2 = float.NaN;
        if (a == 0f)
        {
            if (b == 0f)
            {
                return false;
            }
            x1 = x2 = -c / b;
            return true;
        }
        float d = b * b - 4f * a * c;
        if (d < 0f)
        {
            return false;
        }
        float root = Mathf.Sqrt(d);
        x1 = (-b + root) / (2f * a);
        x2 = (-b - root) / (2f * a);
        return true;
    }

    /// <summary>
    /// Whether the segment start-end touches the box center +- halfSize: the segment's span 0..1
    /// is cut by each side of the box in turn (Liang-Barsky), and is left non-empty on a hit.
    /// </summary>
    public static bool CheckLineRectIntersection(Vector2 start, Vector2 end, Vector2 center, Vector2 halfSize)
    {
        Vector2 d = end - start;
        float[] p = { -d.x, d.x, -d.y, d.y };
        float[] q = {
            start.x - (center.x - halfSize.x), center.x + halfSize.x - start.x,
            start.y - (center.y - halfSize.y), center.y + halfSize.y - start.y };
        float t0 = 0f;
        float t1 = 1f;
        for (int i = 0; i < 4; i++)
        {
            if (p[i] == 0f)
            {
                if (q[i] < 0f)
                {
                    return false;
                }
                continue;
            }
            float t = q[i] / p[i];
            if (p[i] < 0f)
            {
                t0 = Mathf.Max(t0, t);
            }
            else
            {
                t1 = Mathf.Min(t1, t);
            }
            if (t0 > t1)
            {
                return false;
            }
        }
        return true;
    }
    #endregion

    /// <summary>
    /// Takes a mutant of this kind from the Spawner pool and gives it the data, which sets it up.
    /// </summary>
    public static GameObject GetMutantGameObject(MutantData data)
    {
        GameObject go = Spawner.Spawn(data.MutantPrefab, Vector3.zero, Quaternion.identity);
        go.GetComponent<Mutant>().Data = data;
        return go;
    }

    public static GameObject GetCarGameObject(VehicleData data)
    {
        GameObject go = GameObject.Instantiate(data.GameObjectPrefab) as GameObject;
        CarState state = go.GetComponent<CarState>();
        state.InUseVehicleData = data;
        // The copy looks up its own mutant slots by the names in its data.
        state.Data = state.Data;
        return go;
    }

    public static GameObject GetMissileGameObject(MissileData data)
    {
        GameObject go = Spawner.Spawn(data._prefab, Vector3.zero, Quaternion.identity);
        go.GetComponent<MissileAI>().Data = data;
        return go;
    }

    public static GameObject GetBulletGameObject(BulletData data)
    {
        GameObject go = Spawner.Spawn(data._prefab, Vector3.zero, Quaternion.identity);
        go.GetComponent<SimpleBullet>().Data = data;
        return go;
    }
}
