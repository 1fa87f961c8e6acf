/*
 * Weapon behaviour: Init gets a FirepowerSystem, and Reset, LockingTarget and Attack take no
 * arguments.
 */
using UnityEngine;

public interface IWeaponCommand {
    void Init(FirepowerSystem fs);
    void Reset();
    void LockingTarget();
    void Attack();
}
