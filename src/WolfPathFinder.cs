/*
 * Fits the generic grid pathfinder to the tile map. The grid is made larger by the origin offset
 * on every side, and FindPath shifts both world positions by that offset and floors them to whole
 * tiles before the base search runs. GetTileData then reads tiles by these shifted raw indices.
 */
using System.Collections.Generic;
using UnityEngine;

public class WolfPathFinder : PathFinder
{
	private TileMap tiles = null;

	/// <summary>
	/// A width of 40 with an offset of 2 gives a grid 44 tiles wide, and the same rule applies to
	/// the height.
	/// </summary>
	public WolfPathFinder(TileMap tiles): base(tiles.Setup.Width + tiles.OriginOffset * 2, tiles.Setup.Height + tiles.OriginOffset * 2)
	{
		this.tiles = tiles;
	}



	public override List< Vector2 > FindPath (Vector2 start, Vector2 goal, PathFinderControls parameters)
	{
		int originOffset = tiles.OriginOffset;
		start.x = start.x + originOffset;
		start.y = start.y + originOffset;
		goal.x = goal.x + originOffset;
		goal.y = goal.y + originOffset;
		// A start point of (3.7, 5.2) with an offset of 2 becomes (5.7, 7.2), which floors to tile
		// (5, 7).
		return base.FindPath( TileWorldUtils.Floor( start ), TileWorldUtils.Floor( goal ), parameters);
	}


	protected override TileContainer GetTileData(int x, int y)
	{
		// Reads the raw tile map, because the coordinates here are already shifted by the origin
		// offset.
		return tiles.GetRaw(x, y);
	}



}
