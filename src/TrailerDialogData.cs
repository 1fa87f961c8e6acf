/*
 * One dialog line: icon and sfx objects plus text, exposed read-only.
 */
using UnityEngine;

[System.Serializable]
public class TrailerDialogData {

	public GameObject _icon;
	public string _text;
	public GameObject _sfx;

	public GameObject Icon	{ get { return _icon; } }
	public GameObject Sfx	{ get { return _sfx; } }	
	public string Text		{ get { return _text; } }
}
