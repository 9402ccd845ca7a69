/*
 * Tooltip widget that fills its title and description labels, may show a call-to-action button,
 * and turns on the single arrow that points back at the anchor for a given placement. Text is set
 * directly, from a localized tooltip config whose button runs configured actions, or from a
 * requirement predicate whose button acts on that predicate. The button is hidden during battle
 * unless IgnoreContextForCTA is set.
 */
using com.torvinex.wolf.config;
using System;
using UnityEngine;

public class Tooltip : MonoBehaviour
{
#pragma warning disable 0109, 108
	public new UILabel Title;
	public UILabel Desc;
	public UILabel SecondaryDesc;

	public bool IgnoreContextForCTA { get; set; }

	public ButtonSymbol CtaButton;

	/// <summary>
	/// On the top-right corner of the tip region, pointing to the upper left
	/// </summary>
	public GameObject ArrowToAboveLeft;
	public GameObject ArrowToAboveRight;
	public GameObject ArrowToLeftTop;
	public GameObject ArrowToLeftBottom;
	public GameObject ArrowToRightTop;
	public GameObject ArrowToRightBottom;
	public GameObject ArrowToBelowLeft;
	public GameObject ArrowToBelowRight;
#pragma warning restore 0109, 108



	public void SetUpTextDirectly(string title, string desc, string secondaryDesc = "")
	{
		// SecondaryDesc is filled only here; the config and predicate setups leave it as it was.
		PopulateUtil.Populate(Title, title);
		PopulateUtil.Populate(Desc, desc);
		PopulateUtil.Populate(SecondaryDesc, secondaryDesc);
		if (CtaButton)
		{
			CtaButton.gameObject.SetActive(false);
		}
	}

	public void Setup(TooltipConfig tooltipConfig, bool allowCta)
	{
		PopulateUtil.Populate(Title, Lang.Tran(tooltipConfig.title, string.Empty));
		PopulateUtil.Populate(Desc, Lang.Tran(tooltipConfig.description, string.Empty));

		if (CtaButton)
		{
			// CTA disabled if there is no ctaText, or if it has no actions
			CtaButton.gameObject.SetActive(allowCta
				&& IsCtaAllowed()
				&& tooltipConfig.ctaText != null
				&& tooltipConfig.actions.Length > 0);
			if (CtaButton.gameObject.activeSelf)
			{
				CtaButton.SetText(Lang.Tran(tooltipConfig.ctaText, (string)null));
				CtaButton.ResetOnClick((ButtonSymbol sym) =>
				{
					Session.Instance.Actions.Run(tooltipConfig.actions);
				});
			}
		}
	}
	public void Setup(string name, BasePredicate predicate, bool allowCta)
	{
		PopulateUtil.Populate(Title, name);
		// The same context object builds the message and is later passed when the button acts.
		var context = new RequirementContext();
		PopulateUtil.Populate(Desc, predicate.GetShortMessage(context));

		if (CtaButton)
		{
			bool allowed = allowCta && IsCtaAllowed();
			CtaButton.gameObject.SetActive(allowed);
			if (allowed)
			{
				CtaButton.SetText(Lang.Tran("button-show-me", "Show me"));
				CtaButton.ResetOnClick((ButtonSymbol sym) =>
				{
					predicate.Act(context, null);
				});
			}
		}
	}
	private bool IsCtaAllowed()
	{
		// A battle context anywhere in the session context blocks the button unless the ignore
		// flag is set.
		return IgnoreContextForCTA || !Session.Instance.Context.Contains((c) => c is InBattleContext);
	}

	public void SetPosition(TooltipAnchor.TooltipPosition position)
	{
		// Each arrow points opposite to the placement: a tip placed below-right of the anchor
		// shows the arrow toward above-left. Auto matches no case, so all arrows turn off.
		if (ArrowToAboveLeft)			ArrowToAboveLeft.SetActive(position == TooltipAnchor.TooltipPosition.BelowRight);
		if (ArrowToAboveRight)			ArrowToAboveRight.SetActive(position == TooltipAnchor.TooltipPosition.BelowLeft);
		if (ArrowToBelowLeft)			ArrowToBelowLeft.SetActive(position == TooltipAnchor.TooltipPosition.AboveRight);
		if (ArrowToBelowRight)			ArrowToBelowRight.SetActive(position == TooltipAnchor.TooltipPosition.AboveLeft);

		if (ArrowToLeftTop)				ArrowToLeftTop.SetActive(position == TooltipAnchor.TooltipPosition.RightAndDown);
		if (ArrowToLeftBottom)			ArrowToLeftBottom.SetActive(position == TooltipAnchor.TooltipPosition.RightAndUp);
		if (ArrowToRightTop)			ArrowToRightTop.SetActive(position == TooltipAnchor.TooltipPosition.LeftAndDown);
		if (ArrowToRightBottom)			ArrowToRightBottom.SetActive(position == TooltipAnchor.TooltipPosition.LeftAndUp);
	}
}
