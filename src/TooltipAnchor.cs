/*
 * Component on a UI widget that creates and places its tooltip. ShowTooltip looks up a localized
 * config by key or falls back to a requirement predicate, builds the prefab under the shared
 * overlay and replaces any earlier tooltip. Update then re-places it every frame beside the
 * anchor's bounds, picking a placement from the screen quadrant when Position is Auto. The tooltip
 * is destroyed when the anchor is disabled or destroyed. Static fields drive a debug mode that
 * cycles through every active anchor, half a second each.
 */
using com.torvinex.wolf.config;
using System;
using UnityEngine;

public class TooltipAnchor : MonoBehaviour, Symbolic
{
	public Tooltip DisplayedTooltip;

	[SymbolInternal]
	public string TooltipKey;
	[SymbolInternal]
	public string RequirementTitle;
	public BasePredicate TooltipRequirement;

	/// <summary>
	/// These statics are shared by all anchors, so the debug cycle advances once per frame however
	/// many anchors call UpdateDebugShow.
	/// </summary>
	private static int lastUpdateFrame=-1;
	private static TooltipAnchor activeAnchor;
	private static float activeTime;
	private static int debugShowIndex=-1;
	
	[SymbolInternal]
	public bool CtaEnabled;
	[SymbolInternal]
	public bool IgnoreContextForCTA;

	/// <summary>
	/// Should the tooltip automatically reposition itself to try to keep in view?
	/// </summary>
	[SymbolInternal]
	public bool ConstrainWithinViewport;

	/// <summary>
	/// How much spacing between tooltip and widget.
	/// </summary>
	[SymbolInternal]
	public int Margin=10;

	public TooltipPosition Position;

	public enum TooltipPosition
	{
		Auto,
		RightAndUp, // Tip is on the right side, anchored at bottom. Triangle at bottom-left pointing at anchor.
		LeftAndUp,
		RightAndDown,
		LeftAndDown,
		BelowLeft,
		BelowRight,
		AboveLeft,
		AboveRight,
	}

	/// <summary>
	/// Debug function for game designers that ignores/overrides the config and just shows the tooltip. Cycles through all.
	/// </summary>
	public static bool debugShow = false;

	public virtual void ShowTooltip()
	{
		TooltipConfig tConfig = Config.Shared.GetTooltipConfigById(TooltipKey);
		// A config takes precedence over the requirement when both exist.
		if (tConfig != null || TooltipRequirement!=null)
		{
			Analytics.TrackEvent("app.tooltip", "ig_item", TooltipKey);
			// The config's own prefab is used if it has one, otherwise the default tooltip prefab.
			UnityAsset tprefab = (tConfig != null ? tConfig.prefab : null) ?? Config.Shared.uiConfig.defaultTooltipPrefab;
			GameObject prefab = (GameObject)ResourceLoader.Instance.Load(tprefab);
			if (!prefab)
			{
				Logger.WarnCh("config","Failed to load prefab " + tprefab);
				return;
			}

			var overlay = TooltipOverlay.Show();
			// prefab includes all: arrow, background, contents
			var tipWidget = NGUITools.AddChild(overlay.gameObject, prefab);
			if (DisplayedTooltip)
			{
				// The old widget's whole GameObject is removed from the overlay.
				Destroy(DisplayedTooltip.gameObject);
			}
			DisplayedTooltip = tipWidget.GetComponent<Tooltip>();
			// Must be set before Setup, because Setup reads it through IsCtaAllowed.
			DisplayedTooltip.IgnoreContextForCTA = IgnoreContextForCTA;

			if (tConfig != null)
				DisplayedTooltip.Setup(tConfig, CtaEnabled);
			else if (TooltipRequirement!=null)
				DisplayedTooltip.Setup(RequirementTitle, TooltipRequirement, CtaEnabled);

			UpdatePosition();
		}
		else
		{
			Logger.InfoCh("tooltips","Missing tooltip",TooltipKey);
		}
	}

	void Update()
	{
		if (DisplayedTooltip)
		{
			UpdatePosition();
		}
		if (debugShow)
		{
			UpdateDebugShow();
		}
	}

	void OnDisable()
	{
		if (DisplayedTooltip)
		{
			Destroy(DisplayedTooltip.gameObject);
		}
	}

	void OnDestroy()
	{
		if (DisplayedTooltip)
		{
			Destroy(DisplayedTooltip.gameObject);
		}
	}

	protected void UpdatePosition()
	{
		// The anchor's bounds are taken relative to the root UI and the tip's in its own space, so
		// the offsets below move the tip's edges onto the anchor's.
		UnityEngine.Bounds srcBounds = NGUIMath.CalculateRelativeWidgetBounds(RootUI.Instance.transform, transform);
		UnityEngine.Bounds tipBounds = NGUIMath.CalculateRelativeWidgetBounds(DisplayedTooltip.transform);
		
		TooltipPosition pos = Position;
		
		// use screen point to determine pos automatically if not specified
		Vector3 screenPos = transform.position;
		UICamera uiCamera = RootUI.Instance.Camera;
		if (uiCamera != null)
		{
			Camera cam = uiCamera.GetComponent<Camera>();
			if (cam != null)
			{
				screenPos = cam.WorldToScreenPoint(screenPos);
			}
		}
		float halfScreenWidth = Screen.width * 0.5f;
		float halfScreenHeight = Screen.height * 0.5f;
		// Auto chooses the side facing screen centre, and screen y grows upward. On a 1024x768
		// screen (halves 512 and 384), an anchor at (200, 600) is left and high, so it gets
		// RightAndDown.
		if (pos == TooltipPosition.Auto)
		{
			if (screenPos.x < halfScreenWidth)
			{
				if (screenPos.y > halfScreenHeight)
				{
					pos = TooltipPosition.RightAndDown;
				}
				else
				{
					pos = TooltipPosition.RightAndUp;
				}
			}
			else
			{
				if (screenPos.y > halfScreenHeight)
				{
					pos = TooltipPosition.LeftAndDown;
				}
				else
				{
					pos = TooltipPosition.LeftAndUp;
				}
			}
		}
		DisplayedTooltip.SetPosition(pos);

		Vector3 newTipPos = new Vector3(0f, 0f, 0f);
		switch (pos) {
		case TooltipPosition.LeftAndUp:
		case TooltipPosition.LeftAndDown:
			// The first switch sets the axis that separates tip and anchor by Margin. With anchor
			// min.x 100, Margin 10 and tip max.x 80, x is 10, putting the tip's right edge 10
			// units left of the anchor.
			newTipPos.x = srcBounds.min.x - Margin - tipBounds.max.x;
			break;
		case TooltipPosition.RightAndUp:
		case TooltipPosition.RightAndDown:
			newTipPos.x = srcBounds.max.x + Margin - tipBounds.min.x;
			break;
		case TooltipPosition.BelowLeft:
		case TooltipPosition.BelowRight:
			newTipPos.y = srcBounds.min.y - Margin - tipBounds.max.y;
			break;
		case TooltipPosition.AboveLeft:
		case TooltipPosition.AboveRight:
			newTipPos.y = srcBounds.max.y + Margin - tipBounds.min.y;
			break;
		}
		// The second switch aligns the other axis: Down variants line up top edges, Up variants
		// line up bottom edges, and Left or Right variants of Above and Below line up left or
		// right edges.
		switch (pos) {
		case TooltipPosition.RightAndDown:
		case TooltipPosition.LeftAndDown:
			newTipPos.y = srcBounds.max.y - tipBounds.max.y;
			break;
		case TooltipPosition.RightAndUp:
		case TooltipPosition.LeftAndUp:
			newTipPos.y = srcBounds.min.y - tipBounds.min.y;
			break;
		case TooltipPosition.BelowLeft:
		case TooltipPosition.AboveLeft:
			newTipPos.x = srcBounds.min.x - tipBounds.min.x;
			break;
		case TooltipPosition.BelowRight:
		case TooltipPosition.AboveRight:
			newTipPos.x = srcBounds.max.x - tipBounds.max.x;
			break;
		}



		// Constrain
		if (ConstrainWithinViewport && RootUI.Exists)
		{
			var tipWidth = tipBounds.size.x;
			// Right edge of the screen is half of a screen coordinate - not actually screen pixels but the ortho cam coordinate system
			float minX = RootUI.Instance.ScreenPositionToUIPosition(new Vector2(Screen.width, Screen.height) * -0.5f).x;
			float maxX = -minX;
			// Only x is clamped, with the position treated as the tip's centre; with minX -512,
			// width 200 and Margin 10 the lower bound is -402.
			newTipPos.x = Mathf.Clamp(newTipPos.x, minX+tipWidth*0.5f+Margin, maxX-tipWidth*0.5f-Margin);
		}

		DisplayedTooltip.transform.localPosition = newTipPos;
	}

	public static void UpdateDebugShow()
	{
		int cur=Time.frameCount;
		if (lastUpdateFrame == cur)
			return;
		lastUpdateFrame = cur;

		activeTime -= Time.deltaTime;
		// Advances when no anchor is active or its half second has run out.
		if (activeAnchor == null || activeTime<=0)
		{
			DebugShowNextTooltip();
		}
	}

	public static void DebugShowNextTooltip()
	{
		var all = UnityEngine.Object.FindObjectsOfType<TooltipAnchor>();
		var activeOnly = Array.FindAll(all, (TooltipAnchor x) => x.gameObject.activeInHierarchy);
		if (activeOnly.Length>0)
		{
			// The previous debug tooltip is destroyed before the next one is shown.
			if (activeAnchor != null && activeAnchor.DisplayedTooltip!=null)
			{
				Destroy(activeAnchor.DisplayedTooltip.gameObject);
				activeAnchor = null;
			}

			// The index wraps by the current count of active anchors, which can change between
			// calls.
			debugShowIndex = (debugShowIndex + 1) % activeOnly.Length;
			activeAnchor = activeOnly[debugShowIndex];
			activeAnchor.ShowTooltip();
			activeTime = 0.5f;
		}
	}
}
