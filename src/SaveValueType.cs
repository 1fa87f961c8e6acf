/*
 * Tags a saved value's kind; Invalid is 0, the default for unset fields.
 */
using UnityEngine;
using System;

public enum SaveValueType
{
	Invalid, 
	Object, 
	Array, 
	String,
	Number, 
	Bool
};
