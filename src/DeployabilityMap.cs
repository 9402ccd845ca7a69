/// <summary>
/// Keeps a padded grid of which tiles allow deployment, rebuilt by Regenerate when initial entities
/// are populated, when a defensive entity is removed and when the editor's moving state changes.
/// Regenerate finds the furthest diagonal row reached by a living building, then fills the grid one
/// diagonal at a time from the highest down, so each tile's checks read neighbours in rows already
/// filled. CanDeployAt answers queries and skips the grid when the edges-only or deploy-anywhere
/// features are on.
/// </summary>
public class DeployabilityMap : TileWorldComponent
{
	private int lowestOccupiedRow;
	private int width;
	private int height;

	private bool[][] squares;

	public DeployabilityMap()
	{

	}

	public override void SetWorld(TileWorld world)
	{
		base.SetWorld(world);
		// The grid is padded by this amount on both sides of each axis, so a 40x40 world gives a
		// 56x56 grid.
		int expend = 8;
		this.width = world.Setup.Width + expend + expend;
		this.height = world.Setup.Height + expend + expend;
		this.squares = new bool[this.width][];

		for (int i = 0; i < this.width; i++)
			this.squares [i] = new bool[this.height];
	}

	public override void InitialEntitiesPopulated()
	{
		Regenerate ();

		this.World.DefensiveOwner.OwnedEntityRemoved += HandleEntityRemoved;

		WorldEditor editor = this.World.Editor;
		if (editor != null)
			editor.MovingChanged += HandleMovingChanged;
	}

	void HandleEntityRemoved (TileEntity obj)
	{
		Regenerate ();
	}

	void HandleMovingChanged (bool obj)
	{
		Regenerate ();
	}

	private void Regenerate()
	{
		// With edges-only deployment the grid is not rebuilt, and CanDeployAt returns before it
		// would read it.
		if (GameFeatures.Instance.Deploy_EdgesOnly)
			return;

		// Ends as the largest x + (height - y) of any living building; a width-2 building at (3,5)
		// with height 56 gives 4 + 51 = 55.
		this.lowestOccupiedRow = 0;

		var buildings = this.World.Entities.IterateBuildings();
		foreach (EntityBuilding building in buildings)
		{
			if (building.Status.Alive)
			{
				var tile = building.Position.Tile;
				tile.x += building.Position.TileWidth - 1; // get right tile, because we're using diagnonal rows
				var pos = TranslateCoords(tile.x, tile.y);
				if (pos.x + pos.y > this.lowestOccupiedRow)
					this.lowestOccupiedRow = pos.x + pos.y;
			}
		}

		var highestRow = height + width;
		// Highest first, because HasClearPath and the depth check read tiles with a larger
		// translated sum, which must already be up to date.
		for (int diagonalLine = highestRow; diagonalLine >= 0; diagonalLine--)
			this.CalculateDiagonalRow (diagonalLine);
	}

	private void CalculateDiagonalRow(int rowNumber)
	{
		for (int x = 0; x < this.width; x++) {
			// Solves x + (height - y) = rowNumber + 1 for y, so one row number is one diagonal;
			// cells off the grid are skipped.
			int y = this.height - (rowNumber - x + 1);
			if (y < this.height && y >= 0)
				this.squares [x] [y] = this.IsTileValid (x, y);
		}
	}

	private bool IsTileValid(int x, int y)
	{
		if (GameFeatures.Instance.Deploy_EdgesOnly)
			return false;

		if (!IsAheadOfBackLine (x, y))
			return false;
		if (!HasClearPath (x, y))
			return false;

		bool ok = true;
		
		Tiles.ForEachTileContainerInArea(
			x - 1,
			y - 1,
			x + 1,
			y + 1,
			delegate(TileContainer container) {
				TileEntity building = container.GetContainedBuilding();
				// Any targetable building in the 3x3 area around the tile makes it invalid.
				ok &= building == null || !building.Targetable;
				return ok;
			}
		);
		
		if (ok)
			ok = PerformDepthCheck (x, y);

		return ok;
	}

	private bool PerformDepthCheck(int x, int y)
	{
		// Counts consecutive corridor tiles along the diagonal; with Deploy_Depth 2, a third
		// corridor tile makes times 3 and the check fails.
		int times = 0;
		x++; y--; // we've just checked our own tile, start with the next tile
		
		while (x >= 0 && x < width && y >= 0 && y < this.height && DoDepthCheck(x, y))
		{
			times++;
			x++; y--;
			
			if (times > GameFeatures.Instance.Deploy_Depth)
				break;
		}
		return times <= GameFeatures.Instance.Deploy_Depth;
	}

	private bool DoDepthCheck(int x, int y)
	{
		// A corridor tile is deployable itself but has a non-deployable neighbour on at least one
		// side across the diagonal.
		return IsPositionClear (x, y) &&
			(!IsPositionClear (x + 1, y + 1) || !IsPositionClear (x - 1, y - 1));
	}

	private bool HasClearPath(int x, int y)
	{
		return this.IsPositionClear (x + 1, y - 1) && (this.IsPositionClear (x, y - 1) || this.IsPositionClear (x + 1, y));
	}

	private bool IsPositionClear(int x, int y)
	{
		var tile = new TilePosition (x, y);
		// Tiles outside the grid count as clear.
		if (tile.x >= 0 && tile.x < width && tile.y >= 0 && tile.y < height && !this.squares [tile.x] [tile.y])
			return false;

		return true;
	}

	public bool CanDeployAt(int x, int y)
	{
		if (GameFeatures.Instance.Deploy_EdgesOnly)
		{
			if (y < 0 && -y <= GameFeatures.Instance.Deploy_EdgeWidth && x >= this.height - GameFeatures.Instance.Deploy_EdgeLength - 8 - 8 && x <= this.height)
				return true;
			if (x >= this.World.Setup.Width && x - this.World.Setup.Width <= GameFeatures.Instance.Deploy_EdgeWidth && y >= 0 && y <= GameFeatures.Instance.Deploy_EdgeLength)
				return true;

			int dist = this.World.Setup.Width - x + y; // x and y are reversed here because of the grid rotation
			if (dist < GameFeatures.Instance.Deploy_EdgeCornerDist)
				return true;
			return false;
		}

		if (GameFeatures.Instance.Deploy_DeployAnywhere)
		{
			// Deploy-anywhere accepts any existing tile that has no wall segment.
			TileContainer container = Tiles.Get(x, y);
			if (container == null || container.GetWallSegment() != null)
				return false;
			return true;
		}
		return x >= 0 && y >= 0 && x < this.width && y < this.height && this.squares[x][y];
	}

	private bool IsAheadOfBackLine(int x, int y)
	{
		var tm = this.TranslateCoords (x, y);
		// With lowestOccupiedRow 55 and Deploy_BackDepth 5, the sum must be above 50.
		return tm.x + tm.y > this.lowestOccupiedRow - GameFeatures.Instance.Deploy_BackDepth;
	}

	private TilePosition TranslateCoords(int x, int y)
	{
		var tmp = new TilePosition ();
		tmp.x = x; tmp.y = y;
		// Flips y against the grid height, so x + y gives the diagonal row index used by
		// Regenerate and IsAheadOfBackLine.
		tmp.y = this.height - tmp.y;
		return tmp;
	}
}
