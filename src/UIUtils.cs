using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Helpers on the NGUI interface: greying widgets out, keeping elements across scene loads,
/// anchors, and screen clamping.
/// </summary>
public static class UIUtils
{
	/// <summary>
	/// The colour each greyed widget had before, so it can be given back.
	/// </summary>
	private static readonly Dictionary<UIWidget, Color> originalColours = new Dictionary<UIWidget, Color>();

	private static Texture2D sharedBlankTexture;

	/// <summary>
	/// Greys the widget by its colour's luminance, keeping its alpha; greying twice keeps the first
	/// original colour.
	/// </summary>
	public static void Grayscale(UIWidget widget)
	{
		if (!widget)
		{
			return;
		}
		Color colour = widget.color;
		if (!originalColours.ContainsKey(widget))
		{
			originalColours[widget] = colour;
		}
		float grey = colour.r * 0.299f + colour.g * 0.587f + colour.b * 0.114f;
		widget.color = new Color(grey, grey, grey, colour.a);
	}

	public static void UnsetGrayscale(UIWidget widget)
	{
		Color colour;
		if (widget && originalColours.TryGetValue(widget, out colour))
		{
			widget.color = colour;
		}
		originalColours.Remove(widget);
	}

	/// <summary>
	/// Gives a reused widget its colour back before it is set up again, and forgets widgets that
	/// were destroyed meanwhile.
	/// </summary>
	public static void CleanGrayscale(UIWidget widget)
	{
		UnsetGrayscale(widget);
		var gone = new List<UIWidget>();
		foreach (var w in originalColours.Keys)
		{
			if (!w)
			{
				gone.Add(w);
			}
		}
		gone.ForEach(w => originalColours.Remove(w));
	}

	public static void MakeUISceneLoadPersisted(GameObject go)
	{
		NGUITools.AddMissingComponent<SAUISceneLoadPersisted>(go);
	}

	public static void UpdateAllAnchors(GameObject go)
	{
		foreach (var rect in go.GetComponentsInChildren<UIRect>())
		{
			rect.UpdateAnchors();
		}
	}

	public static Texture2D GetSharedBlankTexture()
	{
		if (!sharedBlankTexture)
		{
			sharedBlankTexture = new Texture2D(2, 2, TextureFormat.ARGB32, false);
			sharedBlankTexture.hideFlags = HideFlags.DontSave;
		}
		return sharedBlankTexture;
	}

	/// <summary>
	/// Logs how many draw calls NGUI makes when there are more than logAbove.
	/// </summary>
	public static int DetectDrawCallCount(int logAbove)
	{
		int count = Object.FindObjectsOfType<UIDrawCall>().Length;
		if (count > logAbove)
		{
			Logger.InfoCh("UI", "NGUI draw calls: " + count);
		}
		return count;
	}

	/// <summary>
	/// Moves the element so its widgets stay inside the screen, margin UI units from its edges.
	/// </summary>
	public static void ClampWithinScreen(Transform element, float margin)
	{
		if (!element || !RootUI.Exists)
		{
			return;
		}
		Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(element);
		float halfWidth = RootUI.Instance.Width * 0.5f - margin;
		float halfHeight = RootUI.Instance.Height * 0.5f - margin;
		Vector3 pos = element.localPosition;
		pos.x = Mathf.Clamp(pos.x, -halfWidth - bounds.min.x, Mathf.Max(-halfWidth - bounds.min.x, halfWidth - bounds.max.x));
		pos.y = Mathf.Clamp(pos.y, -halfHeight - bounds.min.y, Mathf.Max(-halfHeight - bounds.min.y, halfHeight - bounds.max.y));
		element.localPosition = pos;
	}
}
