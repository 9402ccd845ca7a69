/*
 * Fills one boost row with a portrait, the owned count, a click that reports the boost and a
 * background chosen by rarity.
 */
using UnityEngine;
using com.torvinex.wolf.config;

public class BoostSelectorItem : MonoBehaviour
{
	[SerializeField] private ButtonSymbol Button;
    [SerializeField] private UILabel countLbl;
    [SerializeField] private PortraitPanelSymbol Portrait;
	[SerializeField] private UISprite Background;
	[SerializeField] private string[] RaritySpriteNames;

	public void Setup(OwnedBoost item, System.Action<BattleBoost> onBoostSelected)
	{
		if(Portrait)
		{
			Portrait.SetTemplate(item.boost);
		}

		PopulateUtil.Populate(countLbl, "x" + StringUtils.AddCommasToNumber(item.Count));

		if(Button)
		{
			Button.ResetOnClick(sym => 
			{ 
				onBoostSelected(item.boost); 
			});
		}

		if(Background && RaritySpriteNames != null && RaritySpriteNames.Length > 0)
		{
			// Rarity 1 maps to the first sprite name and out-of-range values are clamped, so with
			// three names rarity 0 uses index 0 and rarity 5 uses index 2.
			Background.spriteName = RaritySpriteNames[Mathf.Clamp(item.boost.rarity - 1, 0, RaritySpriteNames.Length - 1)];
		}
	}
}
