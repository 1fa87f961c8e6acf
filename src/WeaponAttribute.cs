/*
 * Plain weapon stats with defaults of 600 per minute, 30 per mag, 180 ammo, 75 damage per hit and
 * a reload time of 2.
 */
using UnityEngine;

[System.Serializable]
public class WeaponAttribute
{
	public int Bullet_Per_Minute = 600;
	public int Bullet_Per_Mag = 30;
	public int Ammo_Amount = 180;
	public int Damage_Per_Hit = 75;
	public float Reload_Time = 2;
}
