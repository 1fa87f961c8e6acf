/*
 * Abstract Weapon subclass whose constructor only hands the weapon data on to Weapon.
 */
using UnityEngine;

public abstract class InCarWeapon : Weapon
{


    #region Fields ====================================


    #endregion

    #region Function ==================================

    // Constructor
    public InCarWeapon(WeaponData data)
        : base(data)
    {
    }


    #endregion


}
