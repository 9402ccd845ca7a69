/*
 * Checks whether a player holds enough of one resource and, when they don't, builds the dialog
 * that offers a way out: upgrading storage when the amount exceeds the cap, refilling battle
 * stones, buying the shortfall with premium currency, or just stating the need. Factory methods
 * build the predicate from a type and amount, and AddSecondResourceIfCombinable may attach more
 * resources that Act then offers to buy together. Act fills one RequirementDialogData, sends an
 * analytics event and shows the dialog; the callback set by each branch enqueues purchase commands
 * or opens the shop, then reports a RequirementActionResult to the caller.
 */
using com.torvinex.wolf.config;
using System;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.wolf;

public class ResourcePredicate : Predicate<ResourceRequirement> {
	/// <summary>
	/// Extra resources accepted by AddSecondResourceIfCombinable; Act only uses the first entry,
	/// while GetShortMessage names up to two of them.
	/// </summary>
	readonly List<ResourceRequirement> secondaryResourcesRequired = new List<ResourceRequirement>();

	public ResourcePredicate(ResourceRequirement resourceRequirement) : base(resourceRequirement) { }

	public static ResourcePredicate Create(Resource resource) {
		// A null resource yields a null predicate rather than an exception.
		return resource == null ? null : Create(resource.type, resource.amount);
	}

	public static ResourcePredicate Create(Resource resource, int multiplier) {
		// Scales the amount, e.g. an amount of 50 with multiplier 3 gives a requirement for 150.
		return resource == null ? null : Create(resource.type, resource.amount * multiplier);
	}

	public static ResourcePredicate Create(ResourceType type, int amount) {
		// The id joins type and amount, e.g. Stones with 5 gives "Stones-5", so requirements with
		// equal type and amount share an id.
		ResourceRequirement template = new ResourceRequirement(Config.Root) {
			id = type + "-" + amount,
			resource = new Resource() { type = type, amount = amount }
		};
		return new ResourcePredicate(template);
	}

	/// <summary>
	/// Accepts res only if both it and the predicate's own resource could be bought with premium;
	/// otherwise the list is left unchanged and false is returned.
	/// </summary>
	public bool AddSecondResourceIfCombinable(Resource res, PlayerProfile profile) {
		if (WouldPurchaseResource(res.type, res.amount, profile) && WouldPurchaseResource(template.resource.type, template.resource.amount, profile)) {
			secondaryResourcesRequired.Add(new ResourceRequirement { resource = new Resource { type = res.type, amount = res.amount } });
			return true;
		}
		return false;
	}

	
	/// <summary>
	/// True when the type is premium-transferable, is neither Stones nor Premium, the player holds
	/// less than amount, and the cap (read for the template's resource type) is negative or above
	/// amount. Example: amount 500, held 300, cap 1000 gives shortfall 200 and 1000 &gt; 500, so
	/// true; with cap 400 it is false.
	/// </summary>
	bool WouldPurchaseResource(ResourceType type, int amount, PlayerProfile profile) {
		if(ConfigUtils.CanBeTransferedFromPremium(type) && type != ResourceType.Stones && type != ResourceType.Premium) {
			int currentAmount = amount - profile.Resources.Get(type);
			if(currentAmount > 0) {
				var cap = profile.Resources.GetCap(template.resource.type, false);
				if(cap < 0 || cap > amount)
					return true;
			}
		}
		return false;
	}

	public override bool Evaluate(RequirementContext context) {
		// Each link is null-checked in order, so a missing context, profile, resource store or
		// template yields false instead of throwing.
		return context != null && context.Profile != null && context.Profile.Resources != null && template != null && context.Profile.Resources.CanAfford(template.resource);
	}

	public override string GetShortMessage(RequirementContext context) {
		// The message grows with the number of secondary resources; any count of two or more uses
		// the three-resource text with only the first two entries.
		switch (secondaryResourcesRequired.Count) {
			case 0:
				return Lang.Tran("cant-afford-1-currency", new Dictionary<string, string> {
					{ "amount", StringUtils.AddCommasToNumber(template.resource.amount) },
					{ "res", WolfLang.GetName(template.resource.type) }
				}, "Need [amount] [res]");
				
			case 1:
				return Lang.Tran("cant-afford-2-currency", new Dictionary<string, string> {
					{ "amount", StringUtils.AddCommasToNumber(template.resource.amount) },
					{ "res", WolfLang.GetName(template.resource.type) },
					{ "amount2", StringUtils.AddCommasToNumber(secondaryResourcesRequired[0].resource.amount) },
					{ "res2", WolfLang.GetName(secondaryResourcesRequired[0].resource.type) }
				}, "Need [amount] [res] and [amount2] [res2]");
				
			default:
				return Lang.Tran("cant-afford-3-currency", new Dictionary<string, string> {
					{ "amount", StringUtils.AddCommasToNumber(template.resource.amount) },
					{ "res", WolfLang.GetName(template.resource.type) },
					{ "amount2", StringUtils.AddCommasToNumber(secondaryResourcesRequired[0].resource.amount) },
					{ "res2", WolfLang.GetName(secondaryResourcesRequired[0].resource.type) },
					{ "amount3", StringUtils.AddCommasToNumber(secondaryResourcesRequired[1].resource.amount) },
					{ "res3", WolfLang.GetName(secondaryResourcesRequired[1].resource.type) }
				}, "Need [amount] [res], [amount2] [res2] and [amount3] [res3]");
		}
	}

	public override void Act(RequirementContext context, Action<RequirementActionResult> callback) {
		var targetId = context.GetId();
		var res = template.resource;

		var cap = context.Profile.Resources.GetCap(template.resource.type, false);
		// Storage is full when a non-negative cap is below the amount, e.g. cap 1000 and amount
		// 1200; a negative cap never triggers this branch.
		var capReached = cap >= 0 && res.amount > cap;

		// Reuses the session's tracking id when set, else builds one from the profile's Clide and
		// the current UTC file time, so the purchase commands and the analytics event below carry
		// the same id.
		var transactionTrackingId = !string.IsNullOrEmpty(Session.TransactionTrackingId) ? Session.TransactionTrackingId : Session.Instance.Profile.Clide + "-" + DateTime.UtcNow.ToFileTimeUtc();

		var result = new RequirementActionResult();
		RequirementDialogData req = new RequirementDialogData();
		// Default callback reports the untouched result; branches that set their own callback
		// replace it, while the shard and plain-message branches, and a storage branch with no
		// storage found, keep this one.
		req.Callback = delegate(bool actioned) {
			callback(result);
		};

		// Shortfall against current holdings; it can be zero or negative, e.g. when only the cap
		// blocks the purchase.
		int needed =  res.amount - context.Profile.Resources.Get(res.type);

		String analyticsEvent;
		String analyticsEventGroup;
		int cost;

		if (capReached) {
			req.Title = Lang.Tran("increase-resource-storage", new Dictionary<string, string> {
				{"ResourceName", WolfLang.GetName(res.type)}
			}, "Increase [ResourceName] Storage");

			req.Desc = Lang.Tran("need-to-upgrade-storage", new Dictionary<string, string> {
				{"ResourceName", WolfLang.GetName(res.type)}
			}, "You need to upgrade [ResourceName] storage before you can afford.");

			req.CTA = Lang.Tran("button-ok", "OK");

			var world = context.Profile.World;

			var shopBuildings = new List<BuildingTemplate>();

			foreach (ShopCategory item in Config.Shared.shopCategories)
			{
				// Collects shop buildings that store this resource type and whose
				// CanBuildAnotherAtCastleLevel result is at or below the player's castle level.
				ConfigUtils.ForEachItemMeetingCondition(item, item2 => item2 != null && item2.building != null && item2.building.resourceStorageAmount > 0 && item2.building.resourceStorageType == res.type && TileWorldUtils.CanBuildAnotherAtCastleLevel(world, item2.building) <= context.Profile.CastleLevel,
				item2 => shopBuildings.Add(item2.building));
			}
			if (shopBuildings.Count > 0)
			{
				// Comparing b's first cost against a's sorts descending, so the building with the
				// highest first cost comes first; buildings with no costs count as 0.
				shopBuildings.Sort(delegate(BuildingTemplate a, BuildingTemplate b) {
					var ca = b.costs.FirstOrDefault() == null ? 0 : b.costs.First().amount;
					var cb = a.costs.FirstOrDefault() == null ? 0 : a.costs.First().amount;
					return ca - cb;
				});
			}

			TileEntity storage = null;
			// Keeps the placed storage building of this type with the smallest
			// resourceStorageAmount; the lambda returns true for every building.
			world.Entities.ForEachTargetableBuilding(b => {
				if (b.Template is BuildingTemplate && b.TemplateAsBuilding.resourceStorageAmount > 0 && b.TemplateAsBuilding.resourceStorageType == res.type && EntityConfigUtils.GetBuildingType(b.TemplateAsBuilding) == BuildingType.Storage) {
					if (storage == null || storage.TemplateAsBuilding.resourceStorageAmount > b.TemplateAsBuilding.resourceStorageAmount)
						storage = b.Entity;
				}
				return true;
			});

			if (storage != null)
			{
				req.buildingTemplate = storage.TemplateAsBuilding;
				if(req.buildingTemplate != null) {
					req.Dialog = Config.Shared.uiConfig.imageResourceRequirementDialog;
				}
				if (RequirementDialog.CanPointToWorldEntity())
				{
					req.CTA = Lang.Tran("showme", "Show Me");
				}
				req.Callback = delegate(bool actioned)
				{
					if (actioned)
					{
						// When actioned, sends the player to the first shop building unless the
						// world already holds its upgrade path's per-castle-level maximum, in
						// which case it points to the found storage instead; Success is set false
						// after the store direction.
						if (shopBuildings.Any()) {
							BuildingTemplate buildingTemplate = null;
							if(shopBuildings.Any()) {
								buildingTemplate = shopBuildings.First();
								var profile = Session.Instance.Profile;
								int buildingCount = TileWorldUtils.CountBuildingsByUpgradePath(profile.World, buildingTemplate.buildingUpgradePath.id);
								int maximumCount = buildingTemplate.buildingUpgradePath.maximumPerCastleLevel.ElementAtClamped(profile.CastleLevel);
								if(buildingCount >= maximumCount)
									buildingTemplate = null;
							}
							if(buildingTemplate != null) {
								Session.Instance.Actions.Run(new BaseAction[] { new StoreDirectionAction(Config.Root) {
									building_id = buildingTemplate.id
								} });
								result.Success = false;
							}
							else {
								RequirementDialog.PointToWorldEntity(storage);
							}
						}
						else {
							RequirementDialog.PointToWorldEntity(storage);
						}
					}
					// Cancelled mirrors whether the player dismissed the dialog, and the caller's
					// callback runs once here for both outcomes.
					result.Cancelled = !actioned;
					callback(result);
				};
			}
		} else if(res.type == ResourceType.Premium && needed > 0 && !ConfigUtils.Resolve(Config.Shared.feature.disableIAPs, false)) {
			// The buy-premium setup replaces req's fields and callback, and the caller's callback
			// runs right away with the default result, before the dialog is shown.
			SetUpRequirementToBuyPremium(req, needed);
			callback(result);
		} else if(res.type == ResourceType.Stones) {
			req.Dialog = Config.Shared.uiConfig.battleStoneRequirementDialog;
			req.Title = Lang.Tran("not-enough-resource", new Dictionary<string, string> {
				{"ResourceName", WolfLang.GetName(res.type)}
			}, "Not Enough [ResourceName]");
			// Buys enough to fill up to the cap from GetCap(type, true), e.g. cap 10 and 4 held
			// gives 6 stones.
			int amountToBuy = context.Profile.Resources.GetCap(res.type, true) - context.Profile.Resources.Get(res.type);
			var diamondCost = ResourceCost.GetCostToBuyResource(ResourceType.Stones, amountToBuy);

			int freeTopups = context.Profile.profileExtraTo.freeBattleStoneTopups;
			req.FreeTopup = freeTopups > 0;

			// With 1 free refill left the text marks it as the last; with more, e.g. 3, it reports
			// 2 remaining after this one; with none Desc is empty and FreeTopup is false.
			if (freeTopups == 1) {
				req.Desc = Lang.Tran("battlestonesreqs-status-lastfree", "This is your LAST FREE REFILL, go forth and destroy your enemies!");
			}
			else if (req.FreeTopup) {
				req.Desc = Lang.Tran("battlestonesreqs-status-free", "NumRefillsAfterThis", (freeTopups-1).ToString(), "This refill is free, go forth and destroy your enemies! [NumRefillsAfterThis] remaining after this!");
			}
			else {
				req.Desc = string.Empty;
			}

			req.CTA = Lang.Tran("get-more-battlestones", "ResourceAmount", amountToBuy.ToString(), null);
			req.ResourceCost = ConfigUtils.CreateResource(ResourceType.Premium, diamondCost);
			req.Callback = delegate(bool actioned) {
				if(actioned) {
					// A free top-up enqueues its command without spending; otherwise the stones
					// are bought with diamonds, which may instead open the buy-premium dialog and
					// report failure.
					if(req.FreeTopup) {
						comms.FreeTopupCommand.CreateAndEnqueue();
						result.Success = true;
					} else {
						Resource resource = ConfigUtils.CreateResource(res.type, amountToBuy);
						result.Success = TryExchangeFromPremium(context, resource, diamondCost, transactionTrackingId, targetId);
					}
				}
				else {
					result.Cancelled = true;
				}
				callback(result);
			};
		} else if (needed > 0 && ConfigUtils.CanBeTransferedFromPremium(res.type)) {
			int secondaryNeeded = 0;

			// Only the first secondary resource is considered; a positive shortfall in it switches
			// to the combined dialog.
			ResourceRequirement secondaryResource = secondaryResourcesRequired.FirstOrDefault();
			if(secondaryResource != null) {
				secondaryNeeded = secondaryResource.resource.amount - context.Profile.Resources.Get(secondaryResource.resource.type);
			}

			if(secondaryNeeded > 0) {
				ActOnSecondResource(context, callback, req, res, secondaryResource.resource, needed, secondaryNeeded, result, transactionTrackingId, targetId);
			}
			else {
				req.Title = Lang.Tran("not-enough-resource", new Dictionary<string, string> {
					{"ResourceName", WolfLang.GetName(res.type)}
				}, "Not Enough [ResourceName]");

				// The diamond price covers only the shortfall, e.g. holding 700 of 1000 prices 300
				// units.
				var diamondCost = ResourceCost.GetCostToBuyResource(res.type, needed);
				req.ResourceCost = ConfigUtils.CreateResource(ResourceType.Premium, diamondCost);

				req.Desc = Lang.Tran("buy-missing-resource-for", new Dictionary<string, string> {
					{"ResourceName", WolfLang.GetName(res.type)},
					{"DiamondCost", diamondCost.ToString()}
				}, "Buy the missing [ResourceName] for [DiamondCost] diamonds?");
				req.CTA = Lang.Tran("button-agree-yes", "Yes");
				req.Callback = delegate(bool actioned) {
					if(actioned) {
						Resource resource = ConfigUtils.CreateResource(res.type, needed);
						result.Success = TryExchangeFromPremium(context, resource, diamondCost, transactionTrackingId, targetId);
					}
					else {
						result.Cancelled = true;
					}
					callback(result);
				};
			}
		} else if(ConfigUtils.IsShard(res.type)) {
			// Shards get an informational dialog with the short message and an OK button; the
			// default callback reports the result.
			req.Title = Lang.Tran("not-enough-shard-resource", new Dictionary<string, string> {
				{"ResourceName", WolfLang.GetName(res.type)}
			}, "You need more [ResourceName]");
			req.Desc = GetShortMessage(context);
			req.CTA = Lang.Tran("button-ok", null);
		} else {
			// Any other case, including a shortfall of zero or less, just states the need.
			req.Title = Lang.Tran("not-enough-resource", new Dictionary<string, string> {
				{"ResourceName", WolfLang.GetName(res.type)}
			}, "Not enough [ResourceName]");
			req.Desc = GetShortMessage(context);
			req.CTA = Lang.Tran("button-ok", null);
		}

		analyticsEvent = "ig.insufficient";
		analyticsEventGroup = Analytics.GetIGGroup(context);
		// Cost is computed from the shortfall for every branch, so the event reports the price of
		// the missing amount even when no purchase is offered.
		cost = ResourceCost.GetCostToBuyResource(res.type, needed);

		Analytics.TrackEvent(analyticsEvent, new Dictionary<string, string> {
			{ "ig_item", targetId },
			{ "ig_currency_quantity_spend", cost.ToString() },
			{ "ig_currency_type_spend", res.type.ToString()
			},
			{ "ig_item_group", analyticsEventGroup },
			{ "transaction_id", transactionTrackingId }
		});

		// Shown last so each branch's title, text and callback are in place; the caller's callback
		// then runs from the dialog's callback, except in the premium branch where it has already
		// run.
		RequirementDialog.Show(req);
	}

	public override void ActSuccess(RequirementContext context, Action<RequirementActionResult> callback) {
		var res = template.resource;
		// Spending premium may need a confirmation dialog; once it closes, its Confirmed flag
		// becomes Success and its negation Cancelled. If Show returns no dialog, the base
		// behaviour runs instead.
		if(res.type == ResourceType.Premium && DiamondConfirmDialog.ShouldShow(res.amount))
		{
			var dialog = DiamondConfirmDialog.Show(res.amount);
			if (dialog)
			{
				dialog.Closed += delegate (SABaseDialog z)
				{
					if (callback != null)
					{
						callback(new RequirementActionResult { Success = dialog.Confirmed, Cancelled = !dialog.Confirmed});
					}
				};
			}
			else
			{
				base.ActSuccess(context, callback);
			}
		}
		else
		{
			base.ActSuccess(context, callback);
		}
	}

	void ActOnSecondResource(RequirementContext context, Action<RequirementActionResult> callback, RequirementDialogData req, Resource firstResource, Resource secondResource, int needed, int secondaryNeeded, RequirementActionResult result, string transactionTrackingId, string itemId) {
		var capReached = false;

		var cap = context.Profile.Resources.GetCap(secondResource.type, false);
		// Same storage-cap rule as Act, applied to the second resource; Act only reaches this
		// method after the first resource passed its own cap check.
		capReached = cap >= 0 && secondResource.amount > cap;

		if (capReached) {
			req.Title = Lang.Tran("increase-resource-storage", new Dictionary<string, string> {
				{"ResourceName", WolfLang.GetName(secondResource.type)}
			}, "Increase [ResourceName] Storage");

			req.Desc = Lang.Tran("need-to-upgrade-storage", new Dictionary<string, string> {
				{"ResourceName", WolfLang.GetName(secondResource.type)}
			}, "You need to upgrade [ResourceName] storage before you can afford.");

			req.CTA = Lang.Tran("button-ok", "OK");

			var world = context.Profile.World;

			var shopBuildings = new List<BuildingTemplate>();
			foreach(ShopCategory item in Config.Shared.shopCategories) {
				ConfigUtils.ForEachItemMeetingCondition(item, item2 => item2 != null && item2.building != null && item2.building.resourceStorageAmount > 0 && item2.building.resourceStorageType == secondResource.type && TileWorldUtils.CanBuildAnotherAtCastleLevel(world, item2.building) <= context.Profile.CastleLevel,
					item2 => shopBuildings.Add(item2.building));
			}

			if(shopBuildings.Count > 0) {
				shopBuildings.Sort(delegate(BuildingTemplate a, BuildingTemplate b) {
					var ca = b.costs.FirstOrDefault() == null ? 0 : b.costs.First().amount;
					var cb = a.costs.FirstOrDefault() == null ? 0 : a.costs.First().amount;
					return ca - cb;
				});
			}

			TileEntity storage = null;
			world.Entities.ForEachTargetableBuilding(b => {
				if (b.Template is BuildingTemplate && b.TemplateAsBuilding.resourceStorageAmount > 0 && b.TemplateAsBuilding.resourceStorageType == secondResource.type && EntityConfigUtils.GetBuildingType(b.TemplateAsBuilding) == BuildingType.Storage) {
					if (storage == null || storage.TemplateAsBuilding.resourceStorageAmount > b.TemplateAsBuilding.resourceStorageAmount)
						storage = b.Entity;
				}
				return true;
			});

			if (storage != null) {
				req.buildingTemplate = storage.TemplateAsBuilding;
				if(req.buildingTemplate != null) {
					req.Dialog = Config.Shared.uiConfig.imageResourceRequirementDialog;
				}
				if (RequirementDialog.CanPointToWorldEntity()) {
					req.CTA = Lang.Tran("showme", "Show Me");
				}
				req.Callback = delegate(bool actioned) {
					if (actioned) {
						// Unlike Act, this sends the player to the first shop building without
						// checking its per-castle-level maximum.
						if (shopBuildings.Any()) {
							Session.Instance.Actions.Run(new BaseAction[] { new StoreDirectionAction(Config.Root) {
								building_id = shopBuildings.First().id
							} });
							result.Success = false;
						}
						else {
							RequirementDialog.PointToWorldEntity(storage);
						}
					}
					result.Cancelled = !actioned;
					callback(result);
				};
			}
		} else {
			req.Title = Lang.Tran("not-enough-resource-multiple", new Dictionary<string, string> {
				{"ResourceName1", WolfLang.GetName(firstResource.type)},
				{"ResourceName2", WolfLang.GetName(secondResource.type)}
			}, "Not Enough [ResourceName1] or [ResourceName2]");

			// Each shortfall is priced separately and the sum is shown, e.g. 30 + 20 diamonds
			// gives 50.
			var diamondCost1 = ResourceCost.GetCostToBuyResource(firstResource.type, needed);
			var diamondCost2 = ResourceCost.GetCostToBuyResource(secondResource.type, secondaryNeeded);
			var diamondCost = diamondCost1 + diamondCost2;
			req.ResourceCost = ConfigUtils.CreateResource(ResourceType.Premium, diamondCost);

			req.Desc = Lang.Tran("buy-missing-resource-for-multiple", new Dictionary<string, string> {
				{"ResourceName1", WolfLang.GetName(firstResource.type)},
				{"ResourceName2", WolfLang.GetName(secondResource.type)},
				{"DiamondCost", diamondCost.ToString()}
			}, "Buy the missing [ResourceName1] and [ResourceName2] for [DiamondCost] diamonds?");
			req.CTA = Lang.Tran("button-agree-yes", "Yes");
			req.Callback = delegate(bool actioned)
			{
				if(actioned)
				{
					// Keeps each resource paired with its own diamond price so one buy command per
					// resource can be enqueued.
					List<KeyValuePair<Resource, int>> purchases = new List<KeyValuePair<Resource, int>>();
					purchases.Add(new KeyValuePair<Resource, int>(ConfigUtils.CreateResource(firstResource.type, needed), diamondCost1));
					purchases.Add(new KeyValuePair<Resource, int>(ConfigUtils.CreateResource(secondResource.type, secondaryNeeded), diamondCost2));
					result.Success = TryExchangeMultipleResourcesFromPremium(context, purchases, transactionTrackingId, itemId);
				}
				else
				{
					result.Cancelled = true;
				}
				callback(result);
			};
		}
	}

	bool TryExchangeMultipleResourcesFromPremium(RequirementContext context, List<KeyValuePair<Resource, int>> purchases, string transactionTrackingId, string itemId)
	{
		// Sums the diamond prices of all purchases; a null list sums to 0 and enqueues nothing.
		var totalNeeded = 0;
		if(purchases != null)
		{
			foreach(var purchase in purchases)
				totalNeeded += purchase.Value;
		}

		// If the player lacks diamonds, e.g. a total of 50 with 40 held, the buy-premium dialog
		// for 10 is shown and nothing is enqueued.
		var needed = totalNeeded - context.Profile.Resources.Get(ResourceType.Premium);
		if(needed > 0) {
			RequirementDialogData req = new RequirementDialogData();
			SetUpRequirementToBuyPremium(req, needed);
			RequirementDialog.Show(req);
			return false;
		}

		if(purchases != null)
		{
			foreach(var purchase in purchases)
			{
				Resource premiumAmount = ConfigUtils.CreateResource(ResourceType.Premium, purchase.Value);
				comms.BuyResourceCommand.CreateAndEnqueue(purchase.Key, premiumAmount, transactionTrackingId, itemId);
			}
		}

		return true;
	}

	bool TryExchangeFromPremium(RequirementContext context, Resource nonPremium, int premium, string transactionTrackingId, string itemId) {
		// A diamond shortfall shows the buy-premium dialog and returns false; otherwise one buy
		// command is enqueued for the full premium price.
		int needed = premium - context.Profile.Resources.Get(ResourceType.Premium);
		if(needed > 0) {
			RequirementDialogData req = new RequirementDialogData();
			SetUpRequirementToBuyPremium(req, needed);
			RequirementDialog.Show(req);
			return false;
		}
		else {
			Resource premiumAmount = ConfigUtils.CreateResource(ResourceType.Premium, premium);
			comms.BuyResourceCommand.CreateAndEnqueue(nonPremium, premiumAmount, transactionTrackingId, itemId);
		}
		return true;
	}

	void SetUpRequirementToBuyPremium(RequirementDialogData req, int needed) {
		req.Title = Lang.Tran("not-enough-resource", new Dictionary<string, string> {
			{"ResourceName", WolfLang.GetName(ResourceType.Premium)}
		}, "Not Enough [ResourceName]");
		req.Desc = Lang.Tran("you-need-number-resource", new Dictionary<string, string> {
			{"ResourceName", WolfLang.GetName(ResourceType.Premium)},
			{"Amount", needed.ToString()}
		}, "You need [Amount] [ResourceName].");
		// With purchases disabled the button only reads OK, and the callback re-reads the flag
		// when pressed, so no shop opens.
		if (ConfigUtils.Resolve(Config.Shared.feature.disableIAPs, false))
		{
			req.CTA = Lang.Tran("button-ok", "OK");
		}
		else
		{
			req.CTA = Lang.Tran("button-visit-shop", "Visit shop");
		}
		req.Callback = delegate(bool actioned) {
			if (!ConfigUtils.Resolve(Config.Shared.feature.disableIAPs, false))
			{
				if (actioned)
				{
					// Prefers the in-app purchase shop category, falling back to the general shop
					// when none is configured.
					var shopCategory = ConfigUtils.GetIAPShopCategory();
					if (shopCategory != null)
					{
						ShopDialog.ShowCategory(shopCategory);
					}
					else
					{
						ShopDialog.Show();
					}
				}
			}
		};
	}
}
