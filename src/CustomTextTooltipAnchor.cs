using System;
using UnityEngine;

/// <summary>
/// Tooltip anchor whose text is set from code rather than from the tooltip config; it shows
/// ToolTipPrefab with that text. With no text set it shows nothing.
/// </summary>
public class CustomTextTooltipAnchor : TooltipAnchor
{
	public Tooltip ToolTipPrefab;

	public event Action OnTooltipShown;

	private string title;
	private string description;

	/// <summary>
	/// Null or empty texts on both lines clear the tooltip, and one already shown goes away.
	/// </summary>
	public void Set(string title, string description)
	{
		this.title = title;
		this.description = description;

		if (!HasText() && DisplayedTooltip)
		{
			Destroy(DisplayedTooltip.gameObject);
			DisplayedTooltip = null;
		}
	}

	private bool HasText()
	{
		return !string.IsNullOrEmpty(title) || !string.IsNullOrEmpty(description);
	}

	public override void ShowTooltip()
	{
		if (!ToolTipPrefab || !HasText())
		{
			return;
		}

		var overlay = TooltipOverlay.Show();
		var tipWidget = NGUITools.AddChild(overlay.gameObject, ToolTipPrefab.gameObject);
		if (DisplayedTooltip)
		{
			Destroy(DisplayedTooltip.gameObject);
		}
		DisplayedTooltip = tipWidget.GetComponent<Tooltip>();
		DisplayedTooltip.SetUpTextDirectly(title, description);

		UpdatePosition();

		if (OnTooltipShown != null)
		{
			OnTooltipShown();
		}
	}
}
