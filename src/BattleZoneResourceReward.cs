/*
 * Sets the title and amount through the base class, then sets the sprite for the given resource
 * type.
 */
using UnityEngine;

using com.torvinex.wolf.config;

public class BattleZoneResourceReward  : BattleZoneReward
{
	public void SetResource(string titleIn, int amount, ResourceType type)
	{
		SetResource(titleIn, amount);
		ResourceAmountSymbol.SetSprite(sprite, type);
	}
}
