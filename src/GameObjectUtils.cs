using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Small helpers on game objects that tolerate missing (null or destroyed) objects.
/// </summary>
public static class GameObjectUtils
{
	public static void SetActiveIfExists(this GameObject go, bool active)
	{
		if (go)
		{
			go.SetActive(active);
		}
	}

	public static void SetActiveIfExists(this Component component, bool active)
	{
		if (component)
		{
			component.gameObject.SetActive(active);
		}
	}

	public static void SetAllActive(bool active, IEnumerable<GameObject> objects)
	{
		if (objects != null)
		{
			foreach (var go in objects)
			{
				SetActiveIfExists(go, active);
			}
		}
	}

	public static void DestroyChildren(this Component parent, bool immediate = false)
	{
		if (parent)
		{
			DestroyChildren(parent.gameObject, immediate);
		}
	}

	public static void DestroyChildren(this GameObject parent, bool immediate = false)
	{
		if (!parent)
		{
			return;
		}
		Transform t = parent.transform;
		for (int i = t.childCount - 1; i >= 0; i--)
		{
			GameObject child = t.GetChild(i).gameObject;
			if (immediate)
			{
				Object.DestroyImmediate(child);
			}
			else
			{
				Object.Destroy(child);
			}
		}
	}

	/// <summary>
	/// Destroys at once outside play mode, where a deferred Destroy is not allowed.
	/// </summary>
	public static void Destroy(Object obj)
	{
		if (!obj)
		{
			return;
		}
		if (Application.isPlaying)
		{
			Object.Destroy(obj);
		}
		else
		{
			Object.DestroyImmediate(obj);
		}
	}

	/// <summary>
	/// The names from the root down, for example "/App/RootUI/HUD".
	/// </summary>
	public static string GetFullPath(GameObject go)
	{
		if (!go)
		{
			return string.Empty;
		}
		string path = "/" + go.name;
		for (Transform t = go.transform.parent; t != null; t = t.parent)
		{
			path = "/" + t.name + path;
		}
		return path;
	}
}
