/*
 * Attribute that keeps the Type given to its constructor in a private field and exposes nothing
 * else.
 */
using System;

public sealed class MonoPInvokeCallbackAttribute : Attribute { 
	private Type type; 
	public MonoPInvokeCallbackAttribute(Type t) { 
		type = t; 
	} 
}
