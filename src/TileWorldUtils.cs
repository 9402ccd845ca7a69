using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


/**
 * General static utility methods operating on or around game world data.
 */
public static class TileWorldUtils
{
	/**
	 * Returns a copy of the specified point, rounded down to the nearest integer coordinates.
	 */
	public static Vector3 Floor(Vector3 point)
	{
		point.x = Mathf.Floor(point.x);
		point.y = Mathf.Floor(point.y);
		point.z = Mathf.Floor(point.z);
		return point;
	}

	/**
	 * Returns the nearest tile to point where x,y,z are integers.
	 */
	public static Vector3 Round(Vector3 point)
	{
		point.x = Mathf.Round(point.x);
		point.y = Mathf.Round(point.y);
		point.z = Mathf.Round(point.z);
		return point;
	}

	/**
	 * Returns the tile coordinate, but checking a little to the top-left to always give a consistent
	 * tile position even if the position is only roughly accurate and might have landed in the middle
	 * of a nearby tile, or for example when rotating a wall segment which may leave it just left of
	 * its target tile.
	 */
	public static Vector3 RoundFromTopLeft(Vector3 point)
	{
		// Subtracting 0.49 before rounding biases toward the lower tile: 3.4 gives 3 and 3.6 gives
		// 3, while exactly 3.0 still gives 3, so a point up to about half a tile past the top-left
		// corner maps to that corner.
		point.x = Mathf.Round(point.x - 0.49f);
		point.y = Mathf.Round(point.y - 0.49f);
		point.z = Mathf.Round(point.z - 0.49f);
		return point;
	}

	/**
	 * Finds the first tile position that is a valid base position for placing a building of this template,
	 * where this is at least one of suitable size and already passable of any other building.
	 */
	public static TilePosition FindFreeSpaceToFit(TileWorld world, Vector3 pos, EntityTemplate template)
	{
		// The float position is truncated toward zero, not floored, so a negative coordinate such
		// as -0.5 becomes tile 0.
		return FindFreeSpaceToFit(world, new TilePosition((int) pos.x, (int) pos.y), TileWorldUtils.GetSize(template));
	}

	/**
	 * Finds the first free tile position with specified size that's within range of the specified tile.
	 * The search algorithm is a simple spiral search starting from the tile.
	 * If free tile is not found, x will be set to -1.
	 */
	public static TilePosition FindFreeSpaceToFit(TileWorld world, TilePosition center, Vector2 size)
	{
		TilePosition tile = center;
		int range = 0;
		bool dominoFound = false;
		TilePosition firstDomino = center;
		// The search ring grows up to twice the larger world dimension, so every tile of the world
		// can be reached from any center; the loop always ends, returning -1 in x when nothing
		// fits.
		while (range < Math.Max(world.Setup.Width, world.Setup.Height) * 2)
		{
			for (int x = -range; x <= range; ++x)
			{
				for (int y = -range; y <= range; ++y)
				{
					// Tiles on the center row or column are returned at once; off-axis tiles are
					// only remembered, so within a ring a straight-line spot beats a diagonal one.
					if (x == 0 || y == 0)
					{
						tile.x = center.x + x;
						tile.y = center.y + y;
						if (TileWorldUtils.CanPlaceBuildingAt(world, tile, size))
						{
							return tile;
						}
					}
					else
					{
						tile.x = center.x + x;
						tile.y = center.y + y;
						if (TileWorldUtils.CanPlaceBuildingAt(world, tile, size))
						{
							// Overwritten for each fitting off-axis tile, so the one kept is the
							// last found in scan order, not the first.
							firstDomino = tile;
							dominoFound = true;
						}
					}
				}
			}
			// A diagonal spot is used only after its whole ring is scanned without an on-axis hit.
			if (dominoFound)
			{
				return firstDomino;
			}
			++range;
		}
		tile.x = -1;
		return tile;
	}

	/**
	 * Finds a free spot to place the template to, trying near the anchor entity first.
	 */
	public static TilePosition FindPlacementNearEntity(TileWorld world, BuildingTemplate template, TileEntity anchorEntity)
	{
		// In case the building is upgrading, let's try nearby placements
		// since the placement will be checked afterwards and could be used.
		if (anchorEntity != null &&
			anchorEntity.TemplateAsBuilding != null &&
			template != null &&
			anchorEntity.TemplateAsBuilding.buildingUpgradePath == template.buildingUpgradePath)
		{
			TilePosition origin = anchorEntity.Position.Tile;
			int anchorWidth = anchorEntity.Position.TileWidth;
			int anchorHeight = anchorEntity.Position.TileHeight;
			// One anchor footprint above, right, below and left of the anchor.
			TilePosition[] offsets =
			{
				new TilePosition(0, anchorHeight),
				new TilePosition(anchorWidth, 0),
				new TilePosition(0, -anchorHeight),
				new TilePosition(-anchorWidth, 0)
			};
			for (int i = 0, count = offsets.Length; i < count; ++i)
			{
				TilePosition start = origin + offsets[i];
				TileContainer container = world.Tiles.GetBounded(start.x, start.y);
				if (container != null)
				{
					foreach (TileEntity n in container.EntitiesByBlock)
					{
						if (n.TemplateAsBuilding != null &&
							n.TemplateAsBuilding.buildingUpgradePath == anchorEntity.TemplateAsBuilding.buildingUpgradePath)
						{
							// When a same-path building sits on one side, the opposite side is
							// tried, so the new building extends the row in a straight line.
							// Example: anchor 2x2 at (5,5) with a match at (7,5) tries (3,5).
							TilePosition o = new TilePosition(offsets[i].x * -1, offsets[i].y * -1);
							TilePosition nearby = origin + o;
							// Just a quick check here without worrying about domino effect.
							if (TileWorldUtils.CanPlaceBuildingAt(world, nearby, TileWorldUtils.GetSize(template)))
							{
								return nearby;
							}
						}
					}
				}
			}
		}
		// With no anchor the spiral starts from the world origin.
		Vector3 pos = Vector3.zero;
		if (anchorEntity != null)
		{
			pos = anchorEntity.CenterPosition;
		}
		return TileWorldUtils.FindFreeSpaceToFit(world, pos, template);
	}

	/**
	 * Returns whether it's possible to place a building at the specified location.
	 */
	public static bool CanPlaceBuildingAt(TileWorld world, TilePosition tile, Vector2 size)
	{
		// Holds the exclusive end corner: tile (4,6) with size 2x3 checks x 4..5 and y 6..8.
		TilePosition start = new TilePosition((int) size.x, (int) size.y);
		start.x += tile.x;
		start.y += tile.y;
		TilePosition position = new TilePosition();
		for (position.x = tile.x; position.x < start.x; ++position.x)
		{
			for (position.y = tile.y; position.y < start.y; ++position.y)
			{
				TileContainer container = world.Tiles.GetBounded(position.x, position.y);
				if (container == null)
				{
					// A tile outside the world counts as blocked, so footprints never hang over
					// the edge.
					return false;
				}
				if (container.HasPlacedBuilding)
				{
					return false;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Non-building templates occupy a single tile.
	/// </summary>
	public static Vector2 GetSize(EntityTemplate template)
	{
		Vector2 size = new Vector2(1, 1);
		BuildingTemplate buildingTemplate = template as BuildingTemplate;
		if (buildingTemplate != null)
		{
			size.x = buildingTemplate.width;
			size.y = buildingTemplate.height;
		}
		return size;
	}

	/**
	 * Counts all TileEntities that match the given upgrade path and are not removed
	 */
	public static int CountBuildingsByUpgradePath(this TileWorld world, string upgradePath)
	{
		int count = 0;
		foreach (TileEntity entity in world.Entities.Entities)
		{
			// Placeholder (preview) and removed entities are skipped so only real buildings count
			// toward limits.
			if (entity != null && entity.TemplateAsBuilding != null &&
				(entity.Selectable == null || !entity.Selectable.Placeholder) &&
				!entity.IsRemoved && entity.TemplateAsBuilding.buildingUpgradePath_id == upgradePath)
			{
				++count;
			}
		}
		return count;
	}

	/**
	 * Returns the first castle level at which another building of this type may be built, or -1 if none.
	 */
	public static int CanBuildAnotherAtCastleLevel(this TileWorld world, BuildingTemplate candidateTemplate)
	{
		if (candidateTemplate.buildingUpgradePath == null)
		{
			// Buildings without an upgrade path have no limit and can be built from the first
			// level.
			return 0;
		}

		int count = CountBuildingsByUpgradePath(world, candidateTemplate.buildingUpgradePath.id);
		int[] max = candidateTemplate.buildingUpgradePath.maximumPerCastleLevel;
		for (int i = 0; i < max.Length; ++i)
		{
			// The index into maximumPerCastleLevel is the castle level; the first level whose
			// limit exceeds the current count is returned.
			if (count < max.ElementAt(i))
			{
				return i;
			}
		}
		return -1;
	}

	/**
	 * Find which buildings and how many will become available once the castle is leveled
	 */
	public static List<BuildingCastleUnlock> FindBuildingsUnlocked(PlayerProfile profile, int targetCastleLevel = 0)
	{
		return TileWorldUtils.FindBuildingsUnlocked(profile.World.DefensiveOwner.CastleLevel, targetCastleLevel);
	}

	/**
	 * Find which buildings and how many will become available once the castle is leveled
	 */
	public static List<BuildingCastleUnlock> FindBuildingsUnlocked(
		int currentCastleLevel,
		int targetCastleLevel = 0
	) {
		List<BuildingCastleUnlock> result = new List<BuildingCastleUnlock>();
		BuildingTemplate myCastle = Config.Shared.buildings.FirstOrDefault(
			b => b.GetTags().Contains("castle") && b.level == currentCastleLevel
		);
		BuildingTemplate nextCastle;
		// A target level of 0 means the level right after the current one.
		if (targetCastleLevel == 0)
		{
			nextCastle = myCastle.FindNextLevel<BuildingTemplate>();
		}
		else
		{
			nextCastle = EntityConfigUtils.FindBuildingByPathAndLevel(myCastle.buildingUpgradePath, targetCastleLevel, true);
		}
		
		// Already at the top castle level, or the target level is not configured: nothing unlocks.
		if (nextCastle == null)
		{
			return result;
		}

		HashSet<BuildingUpgradePath> shopItems = new HashSet<BuildingUpgradePath>();
		// Check all shop categories to see which buildings the player can buy, get those maximum per castle level
		// values, then check agains nextCastle to find the additions when upgraded
		foreach (ShopCategory category in Config.Shared.shopCategories)
		{
			Action<ShopCategoryItem> determineUnlocks =	item => {
				BuildingTemplate template = item.building;
				shopItems.Add(template.buildingUpgradePath);
				int count = template.GetMaxBuildingCountAtCastle(myCastle.level);
				int maximum = template.GetMaxBuildingCountAtCastle(nextCastle.level);
				// The path check keeps one entry per upgrade path, since several shop items or
				// categories may share a path.
				if (count < maximum &&
					!result.Exists(b => b.template.buildingUpgradePath == template.buildingUpgradePath))
				{
					result.Add(
						new BuildingCastleUnlock
						{
							AddCount = maximum - count,
							template = template,
							IsNew = count == 0
						}
					);
				}				
				ProcessCastleUnlockedLevel(template, nextCastle.level, result);
			};
			category.ForEachItemMeetingCondition(
				item => {
					// Some items don't have buildings (like chests) so this check is necessary
					return item != null && item.building != null && item.building.buildingUpgradePath != null;
				},
				determineUnlocks
			);
		}

		Session.Instance.Profile.World.Entities.ForEachTargetableBuilding(delegate (EntityBuilding building)
		{
			// Check shop items first and only other buildings that cannot be constructed
			if (building.TemplateAsBuilding.buildingUpgradePath != null &&
				!shopItems.Contains(building.TemplateAsBuilding.buildingUpgradePath))
			{
				// Buildings not sold in the shop can still gain levels when the castle rises, so
				// placed ones are checked too.
				ProcessCastleUnlockedLevel(building.TemplateAsBuilding, nextCastle.level, result);
			}
			return true;
		});
		
		return result;
	}

	private static void ProcessCastleUnlockedLevel(
		BuildingTemplate template,
		int castleLevel,
		List<BuildingCastleUnlock> unlocks
	) {
		// The castle itself is never listed as an unlock.
		if (template.GetTags().Contains("castle"))
		{
			return;
		}
		// Check for CastleLevelRequirements only on the first level
		template = EntityConfigUtils.FindBuildingByPathAndLevel(template.buildingUpgradePath, 1, false);
		// Walks up the path from level 1 and stops at the first level whose castle requirement
		// equals the given castle level.
		while (template != null)
		{
			if (template.requirement is CastleLevelRequirement)
			{
				CastleLevelRequirement castleLevelReq = (CastleLevelRequirement) template.requirement;
				// Check if this is the building which unlocks with current target castle level
				if (castleLevelReq.minCastleLevel == castleLevel)
				{
					BuildingCastleUnlock tempUnlock = unlocks.Find(u => u.template.buildingUpgradePath == template.buildingUpgradePath);
					if (tempUnlock == null)
					{
						tempUnlock = new BuildingCastleUnlock();
						unlocks.Add(tempUnlock);
					}
					// An existing count entry is kept and marked as also reaching a new level; its
					// template becomes the level that unlocks.
					tempUnlock.template = template;
					tempUnlock.ChangedLevel = true;
					
					return;
				}
			}

			template = template.FindNextLevel<BuildingTemplate>();
		}
	}

	/// <summary>
	/// Returns the first wall, or with the flags a building or other obstacle, along the straight
	/// line, or null when the way is clear or the only blocker is the target.
	/// </summary>
	public static TileEntity IsPathBlocked(
		Vector3 startPosition,
		Vector3 endPosition,
		TileWorld world,
		TileEntity target,
		bool includeBuildings = false,
		bool includeNonCanvasWalkables = false
	) {
		if (world == null)
		{
			return null;
		}
		TileContainer previousTile = null;
		Vector3 diff = endPosition - startPosition;
		float distance = diff.magnitude;
		// Equal start and end give distance 0, so the loop never runs and the division result is
		// never used.
		Vector3 direction = diff / distance;
		// Sampled once per world unit, so a step can cross a tile corner or skip a tile; the
		// checks below cover those gaps.
		for (int i = 0; i < distance; ++i)
		{	
			Vector3 pos = startPosition + direction * i;
			TileContainer currentTile = world.Tiles.Get(pos.x, pos.y);
			TileEntity check = CheckTile(currentTile, target, includeBuildings, includeNonCanvasWalkables);
			if (check != null)
			{
				return NullOrDifferent(check, target);
			}

			// diagonal check
			if (currentTile != null && previousTile != null)
			{
				// On a diagonal step the path is blocked only when both side tiles are blocked, so
				// a single wall corner can be passed.
				if (Math.Abs(currentTile.X - previousTile.X) > 0 && Math.Abs(currentTile.Y - previousTile.Y) > 0)
				{
					TileContainer container = world.Tiles.Get(currentTile.X, previousTile.Y);
					TileEntity blocked = CheckTile(container, target, includeBuildings);
					if (blocked != null)
					{
						container = world.Tiles.Get(previousTile.X, currentTile.Y);
						blocked = CheckTile(container, target, includeBuildings);
						if (blocked != null)
						{
							return NullOrDifferent(blocked, target);
						}
					}
				}
				else if (Math.Abs(currentTile.X - previousTile.X) > 1)
				{
					TileContainer container = world.Tiles.Get(Math.Min(currentTile.X, previousTile.X) + 1, currentTile.Y);
					TileEntity blocked = CheckTile(container, target, includeBuildings);
					if (blocked != null)
					{
						return NullOrDifferent(blocked, target);
					}
				}
				else if (Math.Abs(currentTile.Y - previousTile.Y) > 1)
				{
					TileContainer container = world.Tiles.Get(currentTile.X, Math.Min(currentTile.Y, previousTile.Y) + 1);
					TileEntity blocked = CheckTile(container, target, includeBuildings);
					if (blocked != null)
					{
						return NullOrDifferent(blocked, target);
					}
				}
			}
			
			previousTile = currentTile;
		}
		return null;
	}

	private static TileEntity NullOrDifferent(TileEntity result, TileEntity target)
	{
		// A blocker that is the target, or has the same Status as the target, does not count as
		// blocking.
		if (result == target || (result != null && target != null && result.Status == target.Status))
		{
			return null;
		}
		return result;
	}

	private static TileEntity CheckTile(TileContainer tile, TileEntity target, bool includeBuildings, bool includeNonCanvasWalkables = false)
	{
		if (tile == null)
		{
			return null;
		}

		// The target is reported before any other check so the caller can filter it out.
		if (target != null && tile.GetBuildingIfBlocking() == target)
		{
			return tile.GetBuildingIfBlocking();
		}

		if (includeNonCanvasWalkables && tile.GetNonCanvasWalkableBuilding() != null)
		{
			return tile.GetWallOrBuildingOrObstacle();
		}
		
		if (includeBuildings && tile.GetBuildingIfBlocking() != null)
		{
			return tile.GetBuildingIfBlocking();
		}
		// Without the flags only wall segments block.
		return tile.GetWallSegment();
	}

	public static LandingPadTemplate FindClosestLandingZone(
		float deployX,
		float deployY,
		TileWorld world
	) {
		float minDistance = float.MaxValue;
		LandingPadTemplate[] targetZones = world.Setup.LandingZones;
		LandingPadTemplate closestZone = null;
		foreach (LandingPadTemplate zone in targetZones)
		{
			for (int x = (int) zone.bounds.min.x; x < zone.bounds.min.x + zone.bounds.size.x; ++x)
			{
				for (int y = (int) zone.bounds.min.y; y < zone.bounds.min.y + zone.bounds.size.y; ++y)
				{
					// Distance is Manhattan (x plus y) to each tile of each zone; ties keep the
					// earlier tile.
					float distance = Mathf.Abs(deployX - x) + Mathf.Abs(deployY - y);
					if (distance < minDistance)
					{
						minDistance = distance;
						closestZone = zone;
					}
				}
			}
		}
		return closestZone;
	}

	/**
	 * Given a target when deploying troops to, find the closest landing zone. Then finding 
	 * the closest tile within that zone that does not conflict with another shuttle.
	 */
	public static Vector3 CalculateLandingPositionForShuttle(
		float deployX,
		float deployY,
		TileWorld world,
		out LandingPadTemplate closestZone
	) {
		float minDistance = float.MaxValue;
		Vector3 landingTile = new Vector3(0, 0, 0);
		LandingPadTemplate[] targetZones = world.Setup.LandingZones;
		closestZone = null;
		foreach (LandingPadTemplate zone in targetZones)
		{
			for (int x = (int) zone.bounds.min.x; x < zone.bounds.min.x + zone.bounds.size.x; ++x)
			{
				for (int y = (int) zone.bounds.min.y; y < zone.bounds.min.y + zone.bounds.size.y; ++y)
				{
					float distance = Mathf.Abs(deployX - x) + Mathf.Abs(deployY - y);
					if (distance < minDistance)
					{
						bool valid = true;
						// A tile is rejected if any entity with shuttle navigation is in the 3x3
						// area around it, so shuttles do not land on top of each other.
						world.Tiles.ForEachTileContainerInArea(x - 1, y - 1, x + 1, y + 1, delegate (TileContainer container)
						{
							List<TileEntity> occupants = container.EntitiesByBlock;
							foreach (TileEntity entity in occupants)
							{
								if (entity.FindComponent<ShuttleNavigation>() != null)
								{
									valid = false;
								}
							}
							return valid;
						});
						if (valid)
						{
							minDistance = distance;
							landingTile = new Vector3((float) x, (float) y, 0);
							closestZone = zone;
						}
					}
				}
			}
		}
		// With no valid tile the result is (0,0,0) and closestZone stays null.
		return landingTile;
	}

	/**
	 * Returns whether a shuttle entity exists for the specified troopTemplate.
	 */
	public static bool ShuttleExistsForTroop(TroopTemplate troopTemplate, TileWorld world)
	{		
		TroopShuttle shuttle = world.AttackerState.GetShuttleForTroop(troopTemplate.id);
		if (shuttle != null)
		{
			TileEntity shuttleEntity = world.Entities.FindShuttle(shuttle.template);
			if (shuttleEntity != null)
			{
				return true;
			}
		}
		return false;
	}

	/**
	 * Given a target when deploying troops to, find the specified shuttles spawn point.
	 * If shuttle does not exist for the specified troopTemplate, calculate a new landing position
	 */
	public static Vector3 GetShuttleSpawnPointForTroop(TroopTemplate troopTemplate, TileWorld world, Vector2 position)
	{		
		TroopShuttle shuttle = world.AttackerState.GetShuttleForTroop(troopTemplate.id);
		if (shuttle != null)
		{
			TileEntity shuttleEntity = world.Entities.FindShuttle(shuttle.template);
			if (shuttleEntity != null)
			{
				ShuttleNavigation navigation = shuttleEntity.FindComponent<ShuttleNavigation>();
				if (navigation != null)
				{
					return navigation.GetLandingZone(position.x, position.y);
				}
			}
		}
		// Handle case where there is no shuttle yet, i.e. preview of attack
		LandingPadTemplate targetZone;
		return CalculateLandingPositionForShuttle(position.x, position.y, world, out targetZone);
	}
	
	public static bool BattleGaveXP(this TileWorld world)
	{		
		if (world != null)
		{
			BattleDirector director = world.FindComponent<BattleDirector>();
			BattleResultTO result = director.Setup.PopulateToBattleResult(director.World);
			TroopExperienceEarnedTO[] troopsXPEarned = result.troopsExperienceEarned;
			// Only the first troop's entry is checked.
			return troopsXPEarned.Length > 0 && troopsXPEarned[0].xpEarned > 0;
		}
		return false;
	}
}
