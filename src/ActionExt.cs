using System;

public static class ActionExt
{
	/// <summary>
	/// Calls the action when one is set; an unset action is skipped.
	/// </summary>
	public static void InvokeSafe(this Action action)
	{
		if (action != null)
		{
			action();
		}
	}

	public static void InvokeSafe<T>(this Action<T> action, T arg)
	{
		if (action != null)
		{
			action(arg);
		}
	}
}
