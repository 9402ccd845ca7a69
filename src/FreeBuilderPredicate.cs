/*
 * Checks whether enough builders are free for a job. When not, Act shows a dialog: if building
 * work is running, it offers to pay premium to skip the earliest-finishing job; otherwise it tells
 * the player how many builders they have. Each Act call also sends an "ig.insufficient" analytics
 * event, tagged with a tracking id that is shared with the skip command.
 */
using System;
using com.torvinex.wolf.config;
using comms;
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;

internal class FreeBuilderPredicate : Predicate<FreeBuilderRequirement>
{
    public FreeBuilderPredicate(FreeBuilderRequirement requirement) : base(requirement)
    {
    }

    public override bool Evaluate(RequirementContext context)
    {
        // Any missing context, profile, owner or template logs a warning and fails.
        if (context != null && context.Profile != null && context.Profile.EntitiesOwner != null && (object)template != null)
        {
            EntityOwner owner = context.Profile.EntitiesOwner;
            int inUse = owner.NumBuildersInUse;
            int totalAvailable = owner.NumBuilders;

		    // Example: with 4 builders and 3 in use, a job needing 1 passes (3 + 1 <= 4), but a
		    // job needing 2 fails.
		    return (inUse + template.numberOfBuilders <= totalAvailable);
        }
        Logger.Warn("Couldn't evaluate free builder predicate with context " + context + " and template " + template);

        return false;
    }

    public override string GetShortMessage(RequirementContext context)
    {
        return Lang.Tran("no-free-builders", "No available builders");
    }

    public override void Act(RequirementContext context, Action<RequirementActionResult> callback)
    {
        var req = new RequirementDialogData();
        req.Title = GetShortMessage(context);

        // The entities come from the context's world, while the tracking id uses the session
        // profile.
        WorldEntities wes = context.Profile.World.Entities;

        var currentClide = Session.Instance.Profile.Clide;
        var separator = "-";

        // Since the request could take some time, and for some bizarre reason we need more than one tracking call in 
        // here, we need to be able to identify each call in Tool's PreProd reports.
        var savedTime = DateTime.UtcNow;
        // The id is the Clide, a dash and the current UTC file time, so repeated calls get
        // different ids. It goes into both the analytics event and the skip command.
        var transactionTrackingId = currentClide + separator + savedTime.ToFileTimeUtc();        

        TileEntity earliestFinishing = null;
        // Finds the work-in-progress building with the earliest finish time; on a tie, the first
        // one found is kept.
        for (int i = 0, count = wes.Entities.Count; i < count; i++)
        {
            TileEntity entity = wes.Entities[i];

            if (entity.Building != null && entity.Building.WorkInProgress)
            {
                if (earliestFinishing == null || entity.Building.WorkFinishTime < earliestFinishing.Building.WorkFinishTime)
                {
                    earliestFinishing = entity;
                }
            }
        }

        if (earliestFinishing != null)
        {
            // skip progress with premium

            if (earliestFinishing.Building.BeingUpgraded)
            {
                // The text follows the kind of work: upgrade is checked first, then removal, and
                // anything else counts as a new build.
                req.Desc = Lang.Tran("finish-building-upgrade", new Dictionary<string, string>()
                {
                    {"BuildingName", Lang.Tran(EntityTemplateCommonUtils.GetName(earliestFinishing.Template)) }
                }, "Finish upgrading [BuildingName]?");
            }
            else if (earliestFinishing.Building.BeingRemoved)
            {
                req.Desc = Lang.Tran("finish-building-removal", new Dictionary<string, string>()
                {
                    {"BuildingName", Lang.Tran(EntityTemplateCommonUtils.GetName(earliestFinishing.Template)) }
                }, "Finish removing [BuildingName]?");
            }
            else
            {
                req.Desc = Lang.Tran("finish-building-building", new Dictionary<string, string>()
                {
                    {"BuildingName", Lang.Tran(EntityTemplateCommonUtils.GetName(earliestFinishing.Template)) }
                }, "Finish building [BuildingName]?");
            }
            
            req.CTA = Lang.Tran("button-skip", "Skip");
            
            req.Callback = delegate(bool actioned)
            {
                if (actioned)
                {
                    Logger.InfoCh("UI", "Cost = " + JsonWriter.Serialize(req.ResourceCost));
                    // Paying the premium cost goes through Requirements.Act. The skip command
                    // starts only on success, and the caller gets the same result either way.
                    Requirements.Act(req.ResourceCost, delegate(RequirementActionResult result)
                    {
                        if (result.Success)
                        {
                            var skipCommand = new PayToSkipBuildingWorkCommand(earliestFinishing.Building, transactionTrackingId);
                            skipCommand.StartSequence();
                        }
                        else
                        {
                            Logger.InfoCh("UI", "Failed requirements for " + JsonWriter.Serialize(req.ResourceCost));
                        }
                        
                        callback(result);
                    });
                }
                else
                {
                    // Declining reports a cancelled, unsuccessful result, and no payment is
                    // attempted.
                    callback(new RequirementActionResult()
                    {
                        Cancelled = true,
                        Success = false
                    });
                }
            };
            
            // This is assigned after the callback is built but before the dialog is shown, which
            // is when the callback can read it. The cost is premium at the building's skip price.
            req.ResourceCost = ConfigUtils.CreateResource(ResourceType.Premium, earliestFinishing.Building.GetSkipWorkCost());
        }
        else
        {
            // With no work in progress there is nothing to skip, so the dialog only states the
            // builder count; 0, 1 and 2 have their own text keys.
            var numBuilders = context.Profile.EntitiesOwner.NumBuilders;
            var rawData = new Dictionary<string, string>
            {
                {"NumBuilders", numBuilders.ToString()}
            };
			
            switch (numBuilders)
            {
                case 0:
                    req.Desc = Lang.Tran("you-have-no-builders", rawData, "You have no builders!");
                    break;
                case 1:
                    req.Desc = Lang.Tran("you-only-have-1-builder", rawData, "You only have one builder!");
                    break;
                case 2:
                    req.Desc = Lang.Tran("you-only-have-2-builders", rawData, "You only have two builders!");
                    break;
                default:
                    req.Desc = Lang.Tran("you-only-have-n-builders", rawData, "You only have [NumBuilders] builders!");
                    break;
            }
            
            req.CTA = Lang.Tran("button-ok");
            
            req.Callback = delegate(bool actioned)
            {
                var actionResult = new RequirementActionResult();
                actionResult.Cancelled = !actioned;
                callback(actionResult);
            };
        }

        // The analytics event is sent on every call, in both branches, before the dialog opens.
        var itemId = ConfigUtils.GetId(context);
        var group = Analytics.GetIGGroup(context);
        var insufficientResources = "ig.insufficient";
        var eventMap = new Dictionary<string, string>
        {
            { "ig_item", itemId },
            { "ig_currency_quantity_spend", "1" },
            { "ig_currency_type_spend", "Builder" },
            { "ig_item_group", group },
            { "transaction_id", transactionTrackingId }
        };
        Analytics.TrackEvent (insufficientResources, eventMap);
                    
        RequirementDialog.Show(req);
    }
}
