/// <summary>
/// Reads and writes the system clipboard text by looking up the non-public static systemCopyBuffer
/// property on UnityEngine.GUIUtility through reflection on every get and set. If the lookup finds
/// no such property, the getter logs a warning and returns null, and the setter logs a warning and
/// leaves the clipboard unchanged.
/// </summary>
public static class CopyBuffer
{
	public static string Value
	{
		get
		{
			System.Type typeFromHandle = typeof(UnityEngine.GUIUtility);
			System.Reflection.PropertyInfo property = typeFromHandle.GetProperty("systemCopyBuffer", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
			if (property != null)
			{
				return property.GetValue(null, null) as string;
			}
			else
			{
				Logger.Warn("Cannot copy from system copy buffer as API has changed for GUIUtility.systemCopyBuffer");
			}
			return null;
		}
		set
		{
			System.Type typeFromHandle = typeof(UnityEngine.GUIUtility);
			System.Reflection.PropertyInfo property = typeFromHandle.GetProperty("systemCopyBuffer", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
			if (property != null)
			{
				property.SetValue(null, value, null);
			}
			else
			{
				Logger.Warn("Cannot copy to system copy buffer as API has changed for GUIUtility.systemCopyBuffer");
			}
		}
	}
}
