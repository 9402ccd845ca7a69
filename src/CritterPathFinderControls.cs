/*
 * Gives critters a flat cost of 3 on tiles under a blocking building and 0 elsewhere, with no
 * walkability check and free steps.
 */
using UnityEngine;

public class CritterPathFinderControls : PathFinderControls
{
	public CritterPathFinderControls(TileEntity entity) : base()
	{
	}

	public override float GetTileCost(TileContainer tile)
	{
		return tile.GetBuildingIfBlocking() == null ? 0 : 3;
	}
	
	public override float GetPassingCost(TileContainer from, TileContainer to)
	{
		return 0;
	}

	public override Vector2 GetPosition(TileContainer tile)
	{
		return new Vector2(tile.GetXWithOffset(), tile.GetYWithOffset());
	}
}
