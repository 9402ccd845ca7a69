/*
 * Links a large wall to neighbouring walls by spawning hidden slave-wall entities between them.
 * Moves, tile give-ups and tile updates mark it invalidated. Tick or UpdateIfRequired then runs
 * UpdateSpawns, which probes four tiles around the wall. UpdateSpawns subscribes to each probed
 * container's BuildingChanged, so later changes there also invalidate, and builds a
 * DualWallDirection bitmask. Each set bit gets a slave entity placed at half the direction's
 * offset, and each cleared bit loses its slave. WallsCountChanged fires when slaves are added or
 * removed.
 */
using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using UnityEngine;


public class EntityLargeWall : EntityComponent
{
	private bool					invalidated;
	/// <summary>
	/// Indexed by (int) DualWallDirection, so enum values must stay below 11.
	/// </summary>
	private EntitySlaveWall[]		walls = new EntitySlaveWall[11];
	/// <summary>
	/// Containers subscribed during the last probe, emptied by UnlistenContainers.
	/// </summary>
	private List<TileContainer>		containers = new List<TileContainer>();

	private static DualWallDirection[]	_allWallDirections;


	public event Action WallsCountChanged;


	public override void SetParent(TileEntity parent)
	{
		base.SetParent(parent);
		Position.Moved += HandleMoved;
		// Subscriptions are dropped before this wall's tiles change, and connections are rebuilt
		// on the next update.
		Position.GivenUpTiles += PreUpdateTiles;
		Position.PreUpdateTiles += PreUpdateTiles;
		// Marked invalid so the first Tick computes the connections.
		invalidated = true;
	}

	public EntitySlaveWall GetWall(DualWallDirection direction)
	{
		return walls[(int) direction];
	}

	private void PreUpdateTiles()
	{
		UnlistenContainers();
		invalidated = true;
	}

	public override void Tick(float deltaTime)
	{
		base.Tick(deltaTime);

		if (invalidated)
			UpdateSpawns();
	}

	public void Invalidate()
	{
		invalidated = true;
	}

	public void UpdateIfRequired()
	{
		if (invalidated)
			UpdateSpawns();
	}

	private void HandleMoved(EntityPosition obj)
	{
		invalidated = true;
	}

	private void HandleBuildingChanged(TileContainer obj)
	{
		invalidated = true;
	}

	private void UnlistenContainers()
	{
		// Besides unsubscribing, this detaches the entity from any container that still reports it
		// as its building.
		for (var i = containers.Count - 1; i >= 0; --i)
		{
			var container = containers[i];
			container.BuildingChanged -= HandleBuildingChanged;
			if (container.GetContainedBuilding() == Entity)
				container.RemoveEntity(Entity);
		}
		containers.Clear();
	}

	private void UpdateSpawns()
	{
		UnlistenContainers();
		invalidated = false;

		var tile = Position.Tile;

		var centerX = Position.Center.x;
		var centerY = Position.Center.y;

		var newCombination = 0;

		// Probing is skipped while this wall is being dragged without tile updates, leaving the
		// mask at 0 so every slave is removed.
		if (!Entity.Selectable.Moving || Entity.Position.UpdateTiles)
		{
			// top left

			do
			{
				// The first probe checks two tiles left. A neighbour at the same row whose centre
				// is two left gives Top1; for example, centre (10,10) and neighbour (8,10). The
				// same row with both tiles between empty gives Top2, and one row up and two left
				// gives TopSlightLeft. The do/while(false) lets break skip the rest of a probe.
				var entity = ListenContainer(tile.x - 2, tile.y);
				if (entity == null || !IsConnectable(entity))
					break;

				var pos = entity.CenterPosition;

				if (pos.y == centerY)
				{
					if (pos.x == centerX - 2)
						newCombination |= 1 << (int) DualWallDirection.Top1;
					else if (ListenContainer(tile.x - 1, tile.y) == null && ListenContainer(tile.x - 1, tile.y + 1) == null)
						newCombination |= 1 << (int) DualWallDirection.Top2;
				}
				else if (pos.x == centerX - 2 && pos.y == centerY - 1)
				{
					newCombination |= 1 << (int) DualWallDirection.TopSlightLeft;
				}
			}
			while (false);

			// bottom left

			do
			{
				// The second probe checks below left. A neighbour one row down gives
				// TopSlightRight, one two left gives TopRight, and any other gives RightSlightTop.
				var entity = ListenContainer(tile.x - 1, tile.y + 2);
				if (entity == null || !IsConnectable(entity))
					break;

				var pos = entity.CenterPosition;

				if (pos.y == centerY + 1)
					newCombination |= 1 << (int) DualWallDirection.TopSlightRight;
				else if (pos.x == centerX - 2)
					newCombination |= 1 << (int) DualWallDirection.TopRight;
				else
					newCombination |= 1 << (int) DualWallDirection.RightSlightTop;
			}
			while (false);

			// bottom right

			do
			{
				// The third probe checks below right. Two rows down at the same x gives Right1,
				// other x values give RightSlightBottom, and the same x in another row gives
				// Right2 if the in-between tiles are empty.
				var entity = ListenContainer(tile.x + 1, tile.y + 3);
				if (entity == null || !IsConnectable(entity))
					break;

				var pos = entity.CenterPosition;

				if (pos.y == centerY + 2)
				{
					if (entity.CenterPosition.x == centerX)
						newCombination |= 1 << (int) DualWallDirection.Right1;
					else
						newCombination |= 1 << (int) DualWallDirection.RightSlightBottom;
				}
				else if (pos.x == centerX && ListenContainer(tile.x, tile.y + 2) == null && ListenContainer(tile.x + 1, tile.y + 2) == null)
				{
					newCombination |= 1 << (int) DualWallDirection.Right2;
				}
			}
			while (false);

			// top right

			do
			{
				// The fourth probe yields only BottomRight, for a neighbour two right and two
				// down.
				var entity = ListenContainer(tile.x + 2, tile.y + 2);
				if (entity == null || !IsConnectable(entity))
					break;

				var pos = entity.CenterPosition;

				if (pos.y == centerY + 2)
				{
					if (entity.CenterPosition.x == centerX + 2)
						newCombination |= 1 << (int) DualWallDirection.BottomRight;
				}
			}
			while (false);
		}

		// check tiles and spawn/despawn slaves

		var hasChanged = false;

		// walls[i] is written with the loop index but read by GetWall with (int) direction, so the
		// two agree only while the enum values run 0, 1, 2 and so on.
		for (var i = AllWallDirections.Length - 1; i >= 0; --i)
		{
			var direction = AllWallDirections[i];
			var wall = GetWall(direction);

			if ((newCombination & (1 << (int) direction)) > 0)
			{
				var offsetX = GetWallOffsetX(direction);
				var offsetY = GetWallOffsetY(direction);
				var container = Tiles.Get(tile.x + offsetX, tile.y + offsetY);

				if (wall == null)
				{
					// The slave gets id 0, is not view-representable, and takes this building as
					// PlacementParent, which makes it unmovable.
					var entity = World.Factory.Create(World.Factory.GetLargeWallSlaveTempate(TemplateAsBuilding), Owner, 0);

					entity.ViewRepresentable = false;
					entity.Position.SetCenterPosition(centerX, centerY);
					entity.Building.PlacementParent = Building;
					wall = new EntitySlaveWall(this);

					entity.AddComponent(wall);

					walls[i] = wall;
					World.Entities.Add(entity);
					hasChanged = true;
				}

				wall.ConnectingWall = container.GetContainedBuilding();
				// Placed at half the offset; for example, TopSlightLeft (-2,-1) puts it at centre
				// (-1,-0.5).
				wall.Position.SetCenterPosition(CenterPosition + new Vector3(offsetX * 0.5f, offsetY * 0.5f));
			}
			else
			{
				if (wall != null)
				{
					wall.Entity.Remove();
					walls[i] = null;
					hasChanged = true;
				}
			}
		}

		if (hasChanged && WallsCountChanged != null)
			WallsCountChanged();
	}

	private bool IsConnectable(TileEntity c)
	{
		return
			c.Building != null &&
			EntityConfigUtils.IsWall(c.TemplateAsBuilding) &&
			c != Entity &&
			(!c.Selectable.Moving || c.Position.UpdateTiles);
	}

	public static int GetWallOffsetX(DualWallDirection direction)
	{
		switch (direction)
		{
			// Directions not listed, such as Top1 for Y or Right1 for X, give 0.
			case DualWallDirection.Top2:				return -3;
			case DualWallDirection.TopSlightLeft:
			case DualWallDirection.Top1:
			case DualWallDirection.TopSlightRight:
			case DualWallDirection.TopRight:			return -2;
			case DualWallDirection.RightSlightTop:		return -1;
			case DualWallDirection.RightSlightBottom:	return +1;
			case DualWallDirection.BottomRight:			return +2;
		}

		return 0;
	}

	public static int GetWallOffsetY(DualWallDirection direction)
	{
		switch (direction)
		{
			case DualWallDirection.TopSlightLeft:		return -1;
			case DualWallDirection.TopSlightRight:		return +1;
			case DualWallDirection.TopRight:
			case DualWallDirection.RightSlightTop:
			case DualWallDirection.Right1:
			case DualWallDirection.RightSlightBottom:
			case DualWallDirection.BottomRight:			return +2;
			case DualWallDirection.Right2:				return +3;
		}

		return 0;
	}

	private TileEntity ListenContainer(int x, int y)
	{
		var container = Tiles.Get(x, y);
		if (container != null)
		{
			// Each call adds the container again, so duplicate subscriptions are matched by
			// duplicate list entries and all are removed later.
			containers.Add(container);
			container.BuildingChanged += HandleBuildingChanged;
			return container.GetContainedBuilding();
		}
		return null;
	}

	public override void OnRemoved()
	{
		base.OnRemoved();
		Position.Moved -= HandleMoved;
		Position.GivenUpTiles -= PreUpdateTiles;
		Position.PreUpdateTiles -= PreUpdateTiles;
		UnlistenContainers();

		// Removing the large wall also removes all of its slaves.
		for (var i = walls.Length - 1; i >= 0; --i)
		{
			if (walls[i] != null)
				walls[i].Entity.Remove();
		}
	}


	public static DualWallDirection[] AllWallDirections
	{
		get
		{
			if (_allWallDirections == null)
				_allWallDirections = (DualWallDirection[]) Enum.GetValues(typeof (DualWallDirection));
			return _allWallDirections;
		}
	}
}

public class EntitySlaveWall : EntityComponent
{
	public TileEntity ParentWall;
	public TileEntity ConnectingWall;

	public EntitySlaveWall(EntityLargeWall parent)
	{
		// The parent entity is captured so SetParent can share its Status.
		this.ParentWall = parent.Entity;
	}

	public override void SetParent(TileEntity parent)
	{
		base.SetParent(parent);

		// Once attached, the slave uses the parent wall's Status.
		if (Entity != null && ParentWall != null)
			Entity.ReplaceStatus(ParentWall.Status);
	}
}
