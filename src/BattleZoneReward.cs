/*
 * Base reward panel holding a title, a comma-formatted value and an icon. Each setter skips any
 * label or sprite left unassigned. Subclasses set the protected sprite to match their reward type.
 */
using UnityEngine;

using com.torvinex.wolf.config;

public class BattleZoneReward  : MonoBehaviour
{
	[SerializeField] private UILabel title;
	[SerializeField] private UILabel value;
	[SerializeField] protected UISprite sprite;

	public void SetResource(string titleIn, int amount)
	{
		if (title != null)
		{
			title.text = titleIn;
		}

		if (value != null)
		{
			value.text = StringUtils.AddCommasToNumber(amount);
		}
	}

	public void OverrideTitle(string titleIn)
	{
		if (title != null)
		{
			title.text = titleIn;
		}
	}

	public void OverrideValue(string amount)
	{
		if (value != null)
		{
			value.text = amount;
		}
	}

	public void OverrideSprite(UnityAsset resource)
	{
		if (sprite != null)
		{
			ResourceLoader.Instance.LoadInto(sprite, resource);
		}
	}
}
