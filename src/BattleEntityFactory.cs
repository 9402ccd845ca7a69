/*
 * Attaches battle components to a new entity according to its template, and decides which layout
 * buildings are skipped. Building components are picked one by one from template fields. Troops
 * get navigation through the overridable AddTroopNav, and projectiles get projectile behaviour.
 * Subclasses change the troop navigation and the skip rule but keep this building setup.
 */
using com.torvinex.wolf.config;

public class BattleEntityFactory : EntityFactory
{

    public BattleEntityFactory() : base()
    {

    }

    public override void SetupEntity(TileEntity entity, ShuttleTemplate shuttle = null)
    {
        // Auto-casting is off for every entity in a peaceful setup.
        entity.Abilities.CanAutoCast = !Setup.IsPeaceful;

        if (entity.Template is BuildingTemplate)
        {
            BuildingTemplate template = entity.TemplateAsBuilding;
            entity.AddComponent(new EntityBuilding());

            if (template.mana > 0)
            {
                entity.AddComponent(new ManaStorage(template.mana));
            }

            if (template.charges.Length > 0)
            {
                entity.AddComponent(new EntityBuildingCharges());
            }

            // Only walls wider than one tile get the large-wall component; a wall of width 1 stays
            // a plain building.
            if (ArrayUtils.Contains(EntityTemplateCommonUtils.GetTags(template), "wall") && template.width > 1)
            {
                entity.AddComponent(new EntityLargeWall());
            }

            // Each building gets exactly one navigation component: the defensive one when it has
            // abilities, the plain one otherwise.
            if (entity.GetAbilities().Length > 0)
            {
                entity.AddComponent(new EntityNavBuildingDefence());
            }
            else
            {
                entity.AddComponent(new EntityNavigation());
            }

            if (template.resourceStorageAmount > 0)
            {
                entity.AddComponent(new EntityResourceStorage());
            }

            if (template.productionResourcePerSec > 0)
            {
                entity.AddComponent(new ProductionEntity());
            }

            if (template.providesBuilder > 0)
            {
                entity.AddComponent(new DronePadEntity());
            }

            if (EntityConfigUtils.ObscuresPathFinding(template))
            {
                int radius = GameFeatures.Instance.Battle_WallRepathfindRange;
                // If the game feature range is zero or less, no obstacle is added, even for a
                // building that blocks pathfinding.
                if (radius > 0)
                {
                    entity.AddComponent(new EntityNavObstacle(radius));
                }
            }
            if(EntityConfigUtils.GetBuildingType(template) == BuildingType.TroopOutpost)
            {
                entity.AddComponent(new TroopAssignableBuilding());
            }

            entity.AddComponent(new EntitySelectable());
        }

        // The building and troop checks are separate, but the projectile check runs only for
        // templates that are not troops.
        if (entity.Template is TroopTemplate)
        {
            AddTroopNav(entity, shuttle);

            if (TroopUtils.GetEntrance(entity.TemplateAsTroop) != null)
            {
                entity.AddComponent(new EntityEntrance());
            }

            if (EntityConfigUtils.GetTechnique(entity.TemplateAsTroop) != null)
            {
                entity.AddComponent(new EntityCanvasChangeForm());
            }
        }
        else if (entity.Template is ProjectileTemplate)
        {
            entity.AddComponent(new EntityProjectile());
        }
    }

    /// <summary>
    /// A given shuttle takes priority over the troop's own movement: the troop gets shuttle
    /// navigation and a troop deployer, and is marked with the shuttle template. Without a shuttle,
    /// a troop with zero speed gets no navigation. Otherwise, a flight height above zero picks
    /// flyer navigation, and any other troop gets ground navigation added together with its
    /// abilities.
    /// </summary>
    protected virtual void AddTroopNav(TileEntity entity, ShuttleTemplate shuttle)
    {
        if (shuttle != null)
        {
            var nav = new ShuttleNavigation();
            entity.AddComponent(nav);
            nav.SetShuttle(shuttle);

            var deployer = new ShuttleTroopDeployer();
            entity.AddComponent(deployer);
            deployer.SetShuttle(shuttle);

            entity.ShuttleTemplate = shuttle;
        }
        else if (EntityTemplateCommonUtils.GetSpeed(entity.Template) > 0)
        {
            var template = entity.TemplateAsTroop;
            if (TroopUtils.GetFlightHeight(template) > 0)
            {
                entity.AddComponent(new EntityFlyerNavigation());
            }
            else
            {
                entity.AddComponent(new RobotNav(), entity.Abilities);
            }
        }
    }

    /// <summary>
    /// Shuttle buildings in a layout are not created in battle.
    /// </summary>
    protected override bool ShouldIgnoreBuilding(BuildingTemplate template)
    {
        return EntityConfigUtils.GetBuildingType(template) == BuildingType.Shuttle;
    }
}
