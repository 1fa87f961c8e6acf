/*
 * Keeps one missile parked in the player's MissileSlot and refills the slot after a launch. Init
 * must run first to find the slot and load the first missile. Lanuch detaches the missile, hands
 * the target to its MissileAI, empties the slot and records the time. Update reloads once
 * reloadTime has passed.
 */
using UnityEngine;

public class MissileManager : MonoBehaviour 
{
    public static MissileManager instance;
    public GameObject missilePrefab;
    private GameObject missile;
    private float lanuchTime = 0;
    public float reloadTime = 2f;

    private Transform missileTransform;
    void Awake()
    {
        instance = this;
    }

    public void Init()
    {
        missileTransform = Game.Instance.Player.gameObject.transform.FindChild("root/MissileSlot");
        Reload(missileTransform);
    }

    void Update()
    {
        // Launch at t=10 with reloadTime 2: the slot refills on the first frame after t=12.
        if (missile == null && Time.time > lanuchTime + reloadTime)
        {
            Reload(missileTransform);
        }
    }

    public void Reload(Transform missileTransform)
    {
        // Returns early when the slot already holds a missile, so repeated calls never stack
        // missiles.
        if (missile != null)
            return;
        GameObject newMissile = Instantiate(missilePrefab) as GameObject;
        newMissile.transform.parent = missileTransform;
        newMissile.transform.localPosition = Vector3.zero;
        newMissile.transform.localRotation = Quaternion.identity; ;
        missile = newMissile;
    }

    public void Lanuch(GameObject target)
    {
        if (missile != null)
        {
            // Unparenting lets the missile fly on its own instead of following the player.
            missile.transform.parent = null;
            missile.transform.localPosition = missile.transform.position;
            missile.GetComponent<MissileAI>().Attack(target);
            // Clearing the field is what lets Update count down to the next reload.
            missile = null;
            lanuchTime = Time.time;
        }
    }
}
