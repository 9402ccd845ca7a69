/*
 * Gates an action on the castle level of the world's defensive owner. When it fails, Act shows a
 * dialog that explains which castle level is needed and can point at the castle. The int
 * constructor builds its own requirement with an id derived from the level. A minimum of -1 is a
 * special value: Evaluate always fails, the messages switch to a "limit reached" wording, and Act
 * sets up no pointer or callback.
 */
using com.torvinex.wolf.config;
using System;
using System.Collections.Generic;

//==================================================================================================

public class CastleLevelPredicate : Predicate<CastleLevelRequirement>
{
    //--------------------------------------------------------------------------------------------------

    public CastleLevelPredicate(int castleLevel) : base
    (
        new CastleLevelRequirement(Config.Root)
        {
            id = "castle-level-" + castleLevel,
            minCastleLevel = castleLevel,
        }
    ){}

    //--------------------------------------------------------------------------------------------------

	public CastleLevelPredicate(CastleLevelRequirement castleLevelRequirement) : base(castleLevelRequirement)
	{}

    //--------------------------------------------------------------------------------------------------

    public override int GetGoalProgress()
    {
        return template.minCastleLevel;
    }

    //--------------------------------------------------------------------------------------------------

    public override int GetCurrentProgress(RequirementContext context)
    {
        // Progress reads the profile's CastleLevel directly, while Evaluate reads the world's
        // defensive owner. There are no null checks here, so a null context or profile throws.
        return context.Profile.CastleLevel;
    }

    //--------------------------------------------------------------------------------------------------

    public override bool Evaluate(RequirementContext context)
    {
        // This starts true, so a minimum of 0, or any negative value other than -1, always passes.
        // So does a level check whose context, profile, world or defensive owner is missing.
        var castleLevelOK = true;

        if(template.minCastleLevel > 0)
        {
            if (context != null && context.Profile != null && context.Profile.World != null && context.Profile.World.DefensiveOwner != null)
            {
                // Example: a minimum of 5 with the defensive owner at level 4 fails; at level 5 it
                // passes.
                castleLevelOK = (context.Profile.World.DefensiveOwner.CastleLevel >= template.minCastleLevel);
            }
	    }
        else if(template.minCastleLevel == -1)
        {
             // -1 means never OK (e.g. don't you already have enough?)
            castleLevelOK = false;
        }
        
        return castleLevelOK;
    }

    //--------------------------------------------------------------------------------------------------
    
    public override string GetShortMessage(RequirementContext context)
    {
        // The -1 case gets a fixed "limit reached" text instead of a level number.
        if(template.minCastleLevel == -1)
        {
            return Lang.Tran("reached-your-limit", "You have reached your limit");
        }
    
        return Lang.Tran("level-n-castle-required", new Dictionary<string, string>
        {
            { "Level", template.minCastleLevel.ToString() }
        }, "Level [Level] castle required");
    }
    
    //--------------------------------------------------------------------------------------------------

    public override string GetDescription(RequirementContext context)
    {
        return Lang.Tran("level-n-castle-description", new Dictionary<string, string>
        {
            { "Level", template.minCastleLevel.ToString() }
        }, "Headquarters Level [Level]");
    }

    //--------------------------------------------------------------------------------------------------
    
    public override void Act(RequirementContext context, Action<RequirementActionResult> callback)
    {
        RequirementDialogData requirement = new RequirementDialogData();
        
        // The title reuses the short message, so for -1 it reads as the limit text.
        requirement.Title = GetShortMessage(context);
        
        // The description depends on the target: an upgrade text when the target is above level 1,
        // a removal text for obstacle buildings, a "cannot have more" text for negative minimums,
        // and a build text otherwise. The upgrade check comes first, so it wins over the obstacle
        // and negative-minimum cases.
        if(context.Target != null)
        {
            if(context.Target.level > 1)
            {
                requirement.Desc = Lang.Tran("you-need-to-upgrade-your-castle-to-level-n-to-upgrade", new Dictionary<string, string>
                {
                    { "Level", template.minCastleLevel.ToString() },
                    { "BuildingName", Lang.Tran(EntityTemplateCommonUtils.GetName(context.Target)) }
                }, "You need to upgrade your castle to level [Level] to upgrade this building.");
            }
            else if(context.Target is BuildingTemplate && (context.Target as BuildingTemplate).type == BuildingType.Obstacle)
            {
                requirement.Desc = Lang.Tran("you-need-to-upgrade-your-castle-to-level-n-to-remove", new Dictionary<string, string>
                {
                    { "Level", template.minCastleLevel.ToString() },
                    { "BuildingName", Lang.Tran(EntityTemplateCommonUtils.GetName(context.Target)) }
                }, "You need to upgrade your castle to level [Level] to remove a [BuildingName].");
            }
            else if(template.minCastleLevel < 0)
            {
                requirement.Desc = Lang.Tran("castle-unable-to-support", new Dictionary<string, string>
                {
                    { "BuildingName", Lang.Tran(EntityTemplateCommonUtils.GetName(context.Target)) }
                }, "You cannot have any more [BuildingName]");
            }
            else
            {
                requirement.Desc = Lang.Tran("you-need-to-upgrade-your-castle-to-level-n-to-build", new Dictionary<string, string>
                {
                    { "Level", template.minCastleLevel.ToString() },
                    { "BuildingName", Lang.Tran(EntityTemplateCommonUtils.GetName(context.Target)) }
                }, "You need to upgrade your castle to level [Level] to build a [BuildingName].");
            }
        }
        else
        {
            requirement.Desc = Lang.Tran("you-need-to-upgrade-your-castle-to-level-n", new Dictionary<string, string>
            {
                { "Level", template.minCastleLevel.ToString() }
            }, "You need to upgrade your castle to level [Level].");
        }

        // For -1 the dialog keeps only its title and description; no button, image or callback is
        // set.
        if(template.minCastleLevel != -1)
        {
            // The Show Me button appears only when the dialog can point at a world entity.
            if(RequirementDialog.CanPointToWorldEntity())
            {
                requirement.CTA = Lang.Tran("showme", "Show Me");
            }
            
            TileEntity castle = context.Profile.EntitiesOwner.Castle;
            
            if(castle != null)
            {
                BuildingUpgradePath upgradePath = castle.TemplateAsBuilding.buildingUpgradePath;
                // Looks up the castle template on the castle's own upgrade path at the required
                // level; if one exists, the image variant of the dialog is used.
                requirement.buildingTemplate = EntityConfigUtils.FindBuildingByPathAndLevel(upgradePath, template.minCastleLevel);

                if((object)requirement.buildingTemplate != null)
                {
                    requirement.Dialog = Config.Shared.uiConfig.imageResourceRequirementDialog;
                }
            }

            // Accepting points to the castle when there is one. The caller gets Cancelled set to
            // true exactly when the dialog was declined.
            requirement.Callback = delegate(bool actioned)
            {
                if(actioned && castle != null)
                {
                    RequirementDialog.PointToWorldEntity(castle);
                }

                var actionResult = new RequirementActionResult();
                actionResult.Cancelled = !actioned;
                callback(actionResult);
            };
        }

        RequirementDialog.Show(requirement);
    }
}
