/*
 * Counts the tile entities in a world that match the requirement's selector and checks that count
 * against an optional min–max range. Evaluate and GetCurrentProgress both go through
 * GetNumMatching, which picks either the primary canvas world or the profile's own world. It stops
 * counting once a limit is reached, so reported progress is capped. GetShortMessage builds a
 * localized "requires building" text from the selector's upgrade path, level range and quantity.
 */
using System;
using com.torvinex.wolf.config;
using System.Collections.Generic;
using comms;

//==================================================================================================

public class BuildingPredicate : Predicate<BuildingRequirement>
{
    //--------------------------------------------------------------------------------------------------

    public BuildingPredicate(BuildingRequirement requirement) : base (requirement)
    {}

    //--------------------------------------------------------------------------------------------------

    public override bool Evaluate(RequirementContext context)
    {
        int count = GetNumMatching(context);
        
        // Casting to object makes this a plain reference null check that skips any overloaded ==
        // on the range type. With no range, one match is enough.
        if((object)template.quantityRequired == null)
        {
            return (count > 0);
        }
        
        // Both ends are inclusive. With min 2 and max 3, GetNumMatching stops at 4, so a world
        // with five matches reports 4 and fails.
        return (count >= template.quantityRequired.min && count <= template.quantityRequired.max);
    }

    //--------------------------------------------------------------------------------------------------

    private int GetNumMatching(RequirementContext context)
    {
        TileWorld matchWorld;
        // onCanvas reads the shared primary world and ignores the profile; otherwise a missing
        // profile counts as zero matches.
        if (template.onCanvas)
        {
            matchWorld = TileWorld.Primary;
        }
        else
        {
            if (context.Profile == null)
            {
                return 0;
            }
            matchWorld = context.Profile.World;
        }
        if (matchWorld == null)
        {
            Logger.WarnCh("actions", "matchWorld is null! ", context);
            return 0;
        }
        // The limit is how far counting must go to decide the result, so the loop can stop early.
        int limit;
        if ((object)template.quantityRequired == null)
        {
            limit = 1;
        }
        else if(template.quantityRequired.max >= 99)
        {
            // A max of 99 or more is treated as having no upper bound, so counting only needs to
            // reach min; for example, min 3 stops at 3.
            limit = template.quantityRequired.min;
        }
        else
        {
            // Counting one past max is enough to detect going over the range.
            limit = template.quantityRequired.max + 1;
        }
        int count = 0;
        List<TileEntity> entities = matchWorld.Entities.Entities;
        foreach (TileEntity tileEntity in entities)
        {
            if (tileEntity != null && tileEntity.Matches(template.selector))
            {
                count++;
            }
            // Checked after each entity, so the returned count never exceeds the limit, and
            // GetCurrentProgress sees this capped value.
            if (count >= limit)
            {
                break;
            }
        }
        return count;
    }

    //--------------------------------------------------------------------------------------------------

    public override int GetGoalProgress()
    {
        // The goal is the range minimum, or 1 when no range is set, which matches the limit used
        // in GetNumMatching.
        return (object)template.quantityRequired == null ? 1 : template.quantityRequired.min;
    }

    //--------------------------------------------------------------------------------------------------

    public override int GetCurrentProgress(RequirementContext context)
    {
        return GetNumMatching(context);
    }

    //--------------------------------------------------------------------------------------------------
    
    public override string GetShortMessage(RequirementContext context)
    {
        // Without a selector upgrade path there is no building name to show, and null is returned.
        if((object)template.selector != null && (object)template.selector.upgradePath != null)
        {
            string buildingName = Lang.Tran(template.selector.upgradePath.name);

            // A level is named only when the required minimum level is above 1.
            if ((object)template.selector.levelRange != null && template.selector.levelRange.min > 1)
            {
                buildingName = Lang.Tran("building-name-level", new Dictionary<string, string>
                {
                    {"BuildingName", buildingName },
                    {"LevelNumber", template.selector.levelRange.min.ToString() }
                }, "[BuildingName] Level [LevelNumber]");
            }

            // The quantity form is used only when more than one is required.
            if ((object)template.quantityRequired != null && template.quantityRequired.min > 1)
            {
                return Lang.Tran("requires-n-of-building", new Dictionary<string, string>
                {
                    { "BuildingName", buildingName },
                    {"NumberRequired",template.quantityRequired.min.ToString()}
                }, "Requires [BuildingName] x[NumberRequired]");
            }
            
            return Lang.Tran("requires-building", "BuildingName", buildingName, "Requires [BuildingName]");
        }
        
        return null;
    }
    
    //--------------------------------------------------------------------------------------------------
}
