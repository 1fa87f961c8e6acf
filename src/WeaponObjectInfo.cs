/*
 * Pairs a weapon type, MachineGun by default, with an untyped ScriptableObject of data that the
 * reader must cast.
 */
using UnityEngine;

[System.Serializable]
public class WeaponObjectInfo
{
	public WeaponTypes _type = WeaponTypes.MachineGun;
	public ScriptableObject _data;


	public WeaponTypes Type				{ get { return _type; } }
	public ScriptableObject Data		{ get { return _data; } set { _data=value; } }
}
