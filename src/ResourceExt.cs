/*
 * Turns a resource bundle into what is received and what is paid, and formats a resource as
 * localized text. A nonzero percentage fill replaces the absolute amount with that share of the
 * session player's cap. The spend side uses the bundle's own cost, or else a premium price for the
 * purchase.
 */
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using UnityEngine;

/// <summary>
/// A set of extensions applied to only Resource types.
/// </summary>
public static class ResourceExt
{
	public static Resource GetPurchaseResource(this ResourceBundle bundle)
	{
		Resource returnResource = new Resource { type = bundle.type, amount = bundle.absoluteAmount };
		if (bundle.percentageFill != 0)
		{
			// A cap of 1000 with percentageFill 25 gives 250.
			returnResource.amount = Mathf.RoundToInt(Session.Instance.Profile.Resources.GetCap(bundle.type, false) * bundle.percentageFill / 100f);
		}
		return returnResource;
	}

	public static Resource GetSpendResource(this ResourceBundle bundle)
	{
		if (bundle.cost != null)
		{
			return bundle.cost;
		}

		Resource purchase = bundle.GetPurchaseResource();

		return new Resource {
			type = ResourceType.Premium,
			amount = ResourceCost.GetCostToBuyResource(purchase)
		};
	}

	public static string GetString(this Resource res)
	{
		return WolfLang.String(res.type, res.amount);
	}
}
