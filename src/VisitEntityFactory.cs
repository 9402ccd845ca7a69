/*
 * Sets up entities for a visited world. Buildings are set up as in battle, including shuttle
 * buildings from a layout, and troops get drone or canvas navigation. Only buildings are saved
 * back to a layout.
 */
using com.torvinex.wolf.config;
using System;

public class VisitEntityFactory : BattleEntityFactory
{
    public VisitEntityFactory() : base()
    {
    }

    protected override void AddTroopNav(TileEntity entity, ShuttleTemplate shuttle)
    {
        // Shuttle troops get navigation but no troop deployer.
        if (shuttle != null)
        {
            var nav = new ShuttleNavigation();
            entity.AddComponent(nav);
            nav.SetShuttle(shuttle);

            entity.ShuttleTemplate = shuttle;
        }
        else if (entity.TemplateAsTroop.troopUpgradePath == null || entity.TemplateAsTroop.troopUpgradePath.id.Equals("drone"))
        {
            entity.AddComponent(new DroneNav());
        }
        else
        {
            entity.AddComponent(new CanvasTroopNav());
            entity.AddComponent(new EntityCanvasChangeForm());
        }
    }

    protected override bool ShouldIgnoreBuilding(BuildingTemplate template)
    {
        return false;
    }

    public bool ShouldIncludeEntityInLayoutTO(TileEntity entity)
    {
        return entity.Template is BuildingTemplate;
    }

    public override VillageLayout PopulateLayoutTO(Func<TileEntity, bool> includePredicate = null)
    {
        // The building-only filter is passed here because the base predicate is not virtual.
        return base.PopulateLayoutTO(includePredicate ?? ShouldIncludeEntityInLayoutTO);
    }
}
