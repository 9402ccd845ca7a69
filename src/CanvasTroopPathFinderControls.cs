/*
 * Prices tiles and steps for a troop pathfinding on a canvas map. GetTileCost shuts unwalkable
 * tiles and adds a capped crowding cost from busy units. GetPassingCost charges for entering a
 * wall, a blocking building, an obstacle or a building, or for cutting between two blocked
 * corners, and GetCost prices each of these.
 */
using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using UnityEngine;

public class CanvasTroopPathFinderControls : PathFinderControls
{
	private TileEntity self;
	private EntityNavigation navs;
	private ICollection<string> preferences;

	public float radiusRequired = 0.4f;

	private float baseBuildingCrossCost = 20;
	private float wallCrossCost = 200;

	public CanvasTroopPathFinderControls(TileEntity entity) : base()
	{
		self = entity;
		radiusRequired = EntityTemplateCommonUtils.GetPhysicalRadius(entity.Template);
		// A range of 3 gives a goal range of 2.5, and any range under 0.5 gives 0.
		GoalRange = Mathf.Max(0f, entity.Abilities.GetPathfindingRange() - 0.5f);
		navs = entity.Navigation;
		preferences = navs.PrimaryPreferences;
		// An empty collection becomes null, so a null check alone covers both the missing and the
		// empty case.
		if (preferences != null && preferences.Count == 0)
		{
			preferences = null;
		}
	}

	public override float GetTileCost(TileContainer tile)
	{
		if (!self.Tiles.IsTileWalkable(tile.X, tile.Y))
		{
			return float.MaxValue;
		}
		float cost = 0f;
		if (tile.GetBuildingIfBlocking() == null)
		{
			List<TileEntity> entities = tile.EntitiesByBlock;
			if (entities.Count > 0)
			{
				TileEntity entity = null;
				for (int i = entities.Count - 1; i >= 0; i--)
				{
					entity = entities[i];
					// Each busy unit with a body adds half its radius, so radii 0.6 and 0.8 give
					// 0.3 + 0.4 = 0.7; the total is capped at 1 below.
					if (entity != null && entity.Position.PhysicalRadius > 0 && entity != self && entity.Status.Busy)
					{
						cost += entity.Position.PhysicalRadius * .5f;
					}
				}
				if (cost > 1)
				{
					cost = 1;
				}
			}
		}
		return cost;
	}

	public override float GetPassingCost(TileContainer from, TileContainer to)
	{
		TileEntity entity = to.GetWallOrBlockingBuilding();
		if (entity != null)
		{
			if (!entity.IsRemoved)
			{
				return GetCost(entity);
			}
		}
		else if (from.X != to.X && from.Y != to.Y)
		{
			TileContainer tileA = self.Tiles.Get(from.X, to.Y);
			entity = tileA.GetWallOrBlockingBuilding();
			if (entity != null && !entity.IsRemoved)
			{
				TileContainer tileB = self.Tiles.Get(to.X, from.Y);
				TileEntity secondWall = tileB.GetWallOrBlockingBuilding();
				if (secondWall != null && !secondWall.IsRemoved)
				{
					return Math.Min(GetCost(entity), GetCost(secondWall));
				}
			}
		}
		
		// If a troop can cross a building obstacle pay 100% of its cost. If not, add a 'heavy' cost to make
		// the troop path around it.
		TileEntity obstacle = to.GetObstacle();
		if(obstacle != null)
		{
			return GetCost(obstacle);
		}
		
		TileEntity e2 = to.GetBuilding();
		if (e2 != null)
		{
			return GetCost(e2) * .1f;
		}
		return 0f;
	}

	private float GetCost(TileEntity entity)
	{
		// Canvas buildings with walkable true dont have any cost
		if (entity.TemplateAsBuilding != null && entity.TemplateAsBuilding.walkableOnCanvas)
		{
			return 0f;
		}
		
		// A plain building costs 20 and a wall 220; a non-blocking building is charged a tenth of
		// this by the caller.
		float cost = baseBuildingCrossCost;
		if (entity.IsWall())
		{
			cost += wallCrossCost;
		}
		return cost;
	}

	public override Vector2 GetPosition(TileContainer tile)
	{
		return new Vector2(tile.GetXWithOffset(), tile.GetYWithOffset());
	}
}
