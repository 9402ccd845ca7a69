/*
 * Sets up entities for the canvas world on top of the battle setup. It adds harvesting, blacksmith
 * and space-bridge parts to buildings and uses its own troop navigation. Every layout building is
 * loaded, and only buildings are saved back to a layout.
 */
using System;
using com.torvinex.wolf.model;
using com.torvinex.wolf.config;

public class CanvasEntityFactory : BattleEntityFactory
{
    public CanvasEntityFactory() : base()
    {
    }

    public override void SetupEntity(TileEntity entity, ShuttleTemplate shuttle = null)
    {
        // The base call runs this class's AddTroopNav, so troops get the navigation chosen below
        // and not the battle one.
        base.SetupEntity(entity, shuttle);

        if (entity.Template is BuildingTemplate)
        {
            BuildingTemplate template = entity.TemplateAsBuilding;

            if (template.productionResourcePerSec > 0)
            {
                entity.AddComponent(new ResourceHarvestEntity());
            }

            if (template.type == BuildingType.TroopUpgrade)
            {
                entity.AddComponent(new EntityBlacksmith());
            }
            else if (template.type == BuildingType.SpaceBridge)
            {
                entity.AddComponent(new SpaceBridgeEntity());
            }
        }
    }

    protected override void AddTroopNav(TileEntity entity, ShuttleTemplate shuttle)
    {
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
        // The base predicate is not virtual, so this class passes its own building-only filter
        // when the caller gives none.
        return base.PopulateLayoutTO(includePredicate ?? ShouldIncludeEntityInLayoutTO);
    }
}
