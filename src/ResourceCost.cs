using System;
using com.torvinex.wolf.config;

/// <summary>
/// The premium cost of buying resources: one premium for each started hundred, nothing for none.
/// </summary>
public static class ResourceCost
{
	private const double ResourcePerPremium = 100.0;

	public static int GetCostToBuyResource(ResourceType type, int amount)
	{
		if (type == ResourceType.Premium)
		{
			return Math.Max(0, amount);
		}
		return amount > 0 ? (int)Math.Ceiling(amount / ResourcePerPremium) : 0;
	}

	public static int GetCostToBuyResource(Resource resource)
	{
		return resource == null ? 0 : GetCostToBuyResource(resource.type, resource.amount);
	}
}
