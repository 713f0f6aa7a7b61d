using System;

public static class ActionExtension
{
	/// <summary>
	/// Invokes the action when there is one.
	/// </summary>
	public static void SafeInvoke(this Action action)
	{
		if (action != null)
			action();
	}
}
