/*
 * Grows a wall selection in the world editor outward from the first selected entity, in all four
 * axis directions. HasNext walks each direction and reports whether an unselected wall is
 * reachable. Next returns only the newly added walls and leaves the editor's selection unchanged.
 * Both read Selections[0], and HasNext does not check the count first, so it expects at least one
 * selection.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class AutoMultiSelector
{
	public static bool HasNext(WorldEditor editor)
	{
		if (CanSelectWallInDirection(editor, 1,  0)) { return true; }
		if (CanSelectWallInDirection(editor, -1, 0)) { return true; }
		if (CanSelectWallInDirection(editor, 0,  1)) { return true; }
		if (CanSelectWallInDirection(editor, 0, -1)) { return true; }
		return false;
	}

	public static List<EntitySelectable> Next(WorldEditor editor)
	{
		List<EntitySelectable> addedSelection = new List<EntitySelectable>();

		if (editor.Selections.Count == 0) { return addedSelection; }

		EntitySelectable single = editor.Selections[0];
		if (!EntityConfigUtils.IsWall(single.Template)) { return addedSelection; }

		SelectWallInDirection(editor, addedSelection, 1, 0);
		SelectWallInDirection(editor, addedSelection, -1, 0);
		SelectWallInDirection(editor, addedSelection, 0, 1);
		SelectWallInDirection(editor, addedSelection, 0, -1);

		return addedSelection;
	}

	private static bool CanSelectWallInDirection(WorldEditor editor, int x, int y)
	{
		EntitySelectable single = editor.Selections[0];
		TilePosition pos = single.Position.Tile;
		// Steps tile by tile until the first tile that has no wall. Already-selected walls are
		// skipped over, not stopped at.
		while (true)
		{
			pos.x = pos.x + x;
			pos.y = pos.y + y;
			TileEntity nextWall = GetWall(editor, pos.x, pos.y);
			if (nextWall != null)
			{
				if (!editor.Selections.Contains(nextWall.Selectable))
				{
					return true;
				}
			}
			else
			{
				break;
			}
		}

		return false;
	}

	private static void SelectWallInDirection(WorldEditor editor, List<EntitySelectable> addedSelection, int x, int y)
	{
		EntitySelectable single = editor.Selections[0];
		TilePosition pos = single.Position.Tile;
		bool horizontal = x != 0;

		bool canContinue = true;
		while (true)
		{
			pos.x = pos.x + x;
			pos.y = pos.y + y;

			TileEntity current = GetWall(editor, pos.x, pos.y);
			if (current != null)
			{
				// A break point is a wall with a neighbouring wall across the walking direction,
				// such as a junction or corner.
				bool breakPoint = false;
				if (horizontal)
				{
					if (GetWall(editor, pos.x, pos.y - 1) != null || GetWall(editor, pos.x, pos.y + 1) != null)
					{
						breakPoint = true;
					}
				}
				else
				{
					if (GetWall(editor, pos.x + 1, pos.y) != null || GetWall(editor, pos.x - 1, pos.y) != null)
					{
						breakPoint = true;
					}
				}

				if (!editor.Selections.Contains(current.Selectable) && !addedSelection.Contains(current.Selectable))
				{
					// Once a plain wall has been added, the next unselected junction ends the walk
					// without being added. Because canContinue starts true, and is reset on walls
					// that are already selected, each Next call crosses one more junction.
					// Example: with a plain wall at +1 and a junction at +2, the first call adds
					// only +1. The second call skips +1, adds +2, and continues to the next
					// junction.
					if (breakPoint && !canContinue) { break; }
					addedSelection.Add(current.Selectable);
					canContinue = breakPoint;
				}
				else
				{
					canContinue = true;
				}
			}
			else
			{
				break;
			}
		}
	}

	private static TileEntity GetWall(WorldEditor editor, int x, int y)
	{
		// A null tile and a tile holding a non-wall building both count as no wall, and either one
		// ends a walk.
		TileContainer tile = editor.World.Tiles.GetBounded(x, y);
		if (tile != null && tile.GetContainedBuilding() != null)
		{
			TileEntity building = tile.GetContainedBuilding();
			if (EntityConfigUtils.IsWall(building.Template))
			{
				return building;
			}
		}

		return null;
	}
}
