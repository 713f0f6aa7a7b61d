/*
 * Defines an attribute that accepts a type argument but stores nothing.
 */
using System;

public sealed class MonoPInvokeCallbackAttribute : Attribute
{
	/// <summary>
	/// The passed type is discarded, so it cannot be read back later.
	/// </summary>
	public MonoPInvokeCallbackAttribute(Type type)
	{
	}
}
