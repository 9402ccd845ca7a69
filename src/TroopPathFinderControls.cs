/*
 * Supplies cost and goal rules to the pathfinder for a troop. Tiles cost more when busy units
 * crowd them, may get a small seeded random offset, and add the tile's own path cost; stepping
 * into a live wall or building costs an amount based on its health. The search may also stop early
 * on tiles in range of the goal or of a better target, and in that case it retargets the troop's
 * navigation. The constructor reads the config and the entity's abilities, and SetParams lets the
 * same instance be reused with different pass flags.
 */
using System.Collections.Generic;
using System;
using com.torvinex.wolf.config;
using UnityEngine;

public class TroopPathFinderControls : PathFinderControls
{
	private TileEntity self;
	private TileEntity theEntity;
	/// <summary>
	/// randFactor is divided by this value, so the random term works in steps of one ten-thousandth
	/// of the configured randomness.
	/// </summary>
	private const int randAccuracy = 10000;
	private EntityAbilities abilities;
	private EntityNavigation navs;
	private AbilityTemplate ability;
	private ICollection< string > preferences;
	private float halfRandFactor;
	private float randFactor;
	private int randSeed;
	private float goalRangeSq;
	private bool requiresLineOfSight;

	private bool isFirstPass;
	private bool isDefender;
	private bool wallsAreCheaper;

	private float cheapWallCostMultiplier;

	/// <summary>
	/// Overwritten by the world config in the constructor; the assigned value only stands until
	/// then.
	/// </summary>
	private float baseBuildingCrossCost = 2;
	public float healthToCostMultiplier = 0.01f;
	public float maxCrossingCost = 6;
	public float radiusRequired = 0.4f;

	public TroopPathFinderControls (TileEntity entity , int randSeed = -1 , bool firstPass = false, bool defender = false, bool reducedWallCost = false )
	{
		theEntity = entity;

		cheapWallCostMultiplier = Config.Shared.battleConfig.cheaperWallCostMultiplier;
		wallsAreCheaper = reducedWallCost;
		isDefender = defender;
		isFirstPass = firstPass;
		self = entity;
		this.randSeed = randSeed;

		radiusRequired = EntityTemplateCommonUtils.GetPhysicalRadius(entity.Template);
		// The goal range is the pathfinding range less 0.5, clamped at 0, so a range of 3 gives
		// 2.5 and a squared range of 6.25; the first pass always uses 1.
		GoalRange = Mathf.Max(0, entity.Abilities.GetPathfindingRange() - 0.5f);
		if (isFirstPass)
		{
			GoalRange = 1f;
		}
		goalRangeSq = GoalRange * GoalRange;
		
		requiresLineOfSight = entity.Abilities.RequiresLineOfSight();
		baseBuildingCrossCost  = Config.WorldConfig.pathFinderBaseBuildingCrossCost;
		maxCrossingCost = Config.WorldConfig.pathFinderMaxBuildingCrossCost;
		if( entity.TemplateAsTroop != null )
		{
			if (entity.TemplateAsTroop.buildingPathPointHealth != 0)
			{
				// The cost per point of health is the global multiplier divided by the troop's
				// path point health; for example 1 divided by 100 gives 0.01. Randomness is set
				// only here, so other troops get no random term.
				healthToCostMultiplier = Config.WorldConfig.pathFinderGlobalBuildingCrossCostMultiplier / entity.TemplateAsTroop.buildingPathPointHealth;

				randFactor = Config.WorldConfig.pathFinderTileRandomness;
				halfRandFactor = randFactor * 0.5f;
				if ( randFactor > 0)
				{
					randFactor /= randAccuracy;
				}
			}
		}
		else
		{
			TileLogger.Log( () => { return "Trying to pathfind with a " + entity.Template.GetType() + " what are you thinking?!"; } );
		}

		abilities = entity.Abilities;
		navs = entity.Navigation;
		ability = abilities.PrimaryAbility;
		preferences = navs.PrimaryPreferences;
		// An empty preference set is stored as null, so later checks see one value that means "no
		// preference".
		if (preferences != null && preferences.Count == 0)
		{
			preferences = null;
		}

	}


	/// <summary>
	/// Recomputes the goal range in the same way as the constructor, without touching randomness or
	/// cost settings.
	/// </summary>
	public void SetParams(bool firstPass, bool defender, bool reducedWallCost)
	{
		
		wallsAreCheaper = reducedWallCost;
		isDefender = defender;
		isFirstPass = firstPass;
		if (theEntity != null)
		{
			GoalRange = Mathf.Max(0, theEntity.Abilities.GetPathfindingRange() - 0.5f);
			if (isFirstPass)
			{
				GoalRange = 1f;
			}
			goalRangeSq = GoalRange * GoalRange;
		}
	}


	public override float GetTileCost(TileContainer tile)
	{
		// An unwalkable tile gets float.MaxValue, so no path can go through it.
		if (!self.Tiles.IsTileWalkable(tile.X, tile.Y))
		{
			return float.MaxValue;
		}


		float result = 0.0f;

		if (tile.GetBuildingIfBlocking() == null)
		{
			List< TileEntity > containedEntities = tile.EntitiesByBlock;
			
			for (int i = containedEntities.Count - 1 ; i >= 0 ; i--)			// Sigh...don't know why we need to use index based iteration here, but we have to
			{																	// because other instances while executing on other thread affect the list.
				TileEntity entity = containedEntities[i];
				// Each busy entity other than this troop adds half its physical radius; the total
				// is capped at 1.
				if ((entity.Position.PhysicalRadius > 0) && (entity != self) && entity.Status.Busy)
				{
					result += entity.Position.PhysicalRadius * 0.5f;
				}
			}

			if (result > 1)
			{
				result = 1;
			}
			else
			{
				// A light crowd cost below 0.5 is replaced, not added to, by a seeded value: ((X +
				// 8Y) * seed % 10000) * randFactor - half the randomness. With X=3, Y=2, seed 7
				// and a randomness of 0.2 this gives 133 * 0.00002 - 0.1, about -0.097.
				if ( result < 0.5f && randFactor > 0 )
				{
					result = -halfRandFactor + (tile.X + (tile.Y << 3)) * randSeed % randAccuracy * randFactor;
				}
			}
		}


		// The tile's robot path cost is added to every walkable tile, blocked or not.
		result += tile.GetRobotPathCost();

		return result;
	}

	public override float GetPassingCost(TileContainer from, TileContainer to)
	{
		// Moving into a tile with a live wall or blocking building costs that building's crossing
		// cost; a removed one costs nothing.
		TileEntity building = to.GetWallOrBlockingBuilding();
		if (building != null)
		{
			if (!building.IsRemoved)
			{
				return GetCost(building);
			}
			return 0;
		}


		// On a diagonal step, a cost applies only if both side tiles hold live buildings, and then
		// the cheaper of the two is used; with one side open the corner is free.
		if (from.X != to.X && from.Y != to.Y)
		{
			TileContainer sideTile = self.Tiles.Get(from.X, to.Y);
			building = sideTile.GetWallOrBlockingBuilding();
			if ((building != null) && !building.IsRemoved)
			{
				sideTile = self.Tiles.Get(to.X, from.Y);
				TileEntity building2 = sideTile.GetWallOrBlockingBuilding();
				if ((building2 != null) && !building2.IsRemoved)
				{
					return Math.Min(GetCost(building), GetCost(building2));
				}
			}
		}

		return 0;
	}

	private float GetCost(TileEntity entity, float addedCost = 0)
	{
		// With a base of 2, health 300 and a multiplier of 0.01 this gives 5, capped at
		// maxCrossingCost; the doubling and wall discount that follow are applied after the cap.
		float result = Math.Min(maxCrossingCost, baseBuildingCrossCost + addedCost + entity.Status.Health * healthToCostMultiplier);
		if (entity.Status.TargetableHealth <= 0)
		{
			result *= 2;
		}
		if (wallsAreCheaper && entity.IsWall())
		{
			result *= cheapWallCostMultiplier;
		}
		return result;
	}

	public override bool AcceptEnRouteTile(TileContainer tile, TileContainer goal)
	{
		// Defenders never stop early; their path always runs to the goal tile.
		if (isDefender)
		{
			return false;
		}

		Vector2 enemyVector;
		float enemyDist;

		if (!requiresLineOfSight || isFirstPass)			// doesn't require line of sight or is the first pass
		{
			// Accepts any tile whose squared distance to the goal is within the squared goal
			// range; for 6.25, a tile 2 across and 1 down (5) is accepted.
			if (goalRangeSq > 0)
			{
				enemyVector.x = tile.X - goal.X;
				enemyVector.y = tile.Y - goal.Y;
				enemyDist = enemyVector.x * enemyVector.x + enemyVector.y * enemyVector.y;
				if (enemyDist <= goalRangeSq)
				{
					return true;
				}
			}
		}

		// check if the current target is actually a building

		if (navs == null || !navs.IsCurrentTargetHighPriority())
		{
			// Unless the current target is high priority, a valid building on this tile becomes
			// the new target and the search stops here.
			TileEntity bestBuilding = tile.GetContainedBuilding();
			if (EntityIsValidTarget(bestBuilding))
			{
				navs.SetTargetEntity(bestBuilding, true, false);
				return true;
			}
		}

		if (requiresLineOfSight && ( ! isFirstPass ) )
		{
			// if it does require line of sight and this is the second path before shooting
			// look for an entity to attack...that is more important 
			// than the goal destination.
			float bestSqrDist = float.MaxValue;
			TileEntity bestEntity = null;

			// The range is truncated to an int, so a goal range of 2.5 searches 2 tiles; the
			// nearest valid entity by squared distance is kept.
			List< TileEntity > entities = tile.GetEntitiesWithLineOfSight((int)GoalRange);
			foreach (TileEntity checkEntity in entities)
			{
				if (EntityIsValidTarget(checkEntity))
				{
					float checkDist = (new Vector3(tile.X, tile.Y) - checkEntity.CenterPosition).sqrMagnitude;
					if (checkDist < bestSqrDist)
					{
						bestSqrDist = checkDist;
						bestEntity = checkEntity;
					}
				}
			}

			if (bestEntity != null)
			{
				float currentDistToGoal = tile.X - goal.X;
				float currentDistToFortress = tile.Y - goal.Y;
				float currentDistMagni = currentDistToGoal * currentDistToGoal + currentDistToFortress * currentDistToFortress;				// Distance to goal
				
				// The closer target is taken only if its squared distance is no greater than the
				// scaled squared distance to the goal.
				if (bestSqrDist <= currentDistMagni * GameFeatures.Instance.GamePlay_PathFindShootRangeCost)
				{
					navs.SetTargetEntity(bestEntity, true, false);
					return true;
				}
			}
		}

		return false;
	}

	private bool EntityIsValidTarget(TileEntity buildingEntity)
	{
		// Rejects a missing entity, one with no threat, one that cannot be targeted, or one the
		// primary ability cannot be cast on.
		if (buildingEntity == null)
		{
			return false;
		}

		if (buildingEntity.Status.Threat <= 0)
		{
			return false;
		}

		if (!buildingEntity.Targetable)
		{
			return false;
		}


		if (ability != null && !abilities.CanCastToTarget(buildingEntity, ability))
		{
			return false;
		}

		if (navs.TargetMatchesPreference(buildingEntity, preferences))
		{
			return false;
		}

		return true;
	}

	public override Vector2 GetPosition(TileContainer tile)
	{
		// Path points use the tile's offset coordinates, not its raw indices.
		return new Vector2(tile.GetXWithOffset(), tile.GetYWithOffset());
	}

	public override float GetDistToGoal(TileContainer currentNode, TileContainer goal)
	{
		// Line-of-sight troops return a goal distance of 0 instead of the base class estimate.
		if (requiresLineOfSight)
		{
			return 0;
		}

		return base.GetDistToGoal (currentNode, goal);
	}
}
