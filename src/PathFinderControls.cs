/*
 * Base for the per-unit cost rules that PathFinder queries: subclasses price tiles, steps and
 * positions. Steps default to 1 when straight and about 1.414 when diagonal.
 */
using System;
using UnityEngine;

public abstract class PathFinderControls
{
	protected const float SqrtTwo = 1.41421356237f;

	public float GoalRange;

	protected PathFinderControls() { }

	public abstract float GetTileCost(TileContainer tile);
	
	public abstract float GetPassingCost(TileContainer from, TileContainer to);

	public virtual bool AcceptEnRouteTile(TileContainer tile, TileContainer goal)
	{
		return false;
	}
	
	public virtual float GetDistToNeighbour(TileContainer currentNode, TileContainer neighbour)
	{
		if (currentNode.X == neighbour.X || currentNode.Y == neighbour.Y)
		{
			return 1f;
		}
		return SqrtTwo;
	}

	public virtual float GetDistToGoal(TileContainer currentNode, TileContainer goal)
	{
		if (currentNode != null && goal != null)
		{
			// Manhattan distance: from (2, 3) to (5, 7) this is 3 + 4 = 7, and a null tile gives
			// 1.
			return Math.Abs(currentNode.X - goal.X) + Math.Abs(currentNode.Y - goal.Y);
		}
		return 1f;
	}

	public abstract Vector2 GetPosition(TileContainer tile);
}
