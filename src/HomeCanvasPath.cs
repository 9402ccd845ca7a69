/*
 * Two path providers for the home canvas, one for the battle path and one for the return path.
 * Each lazily creates its TimedPath on the canvas layout config, so every call returns the same
 * stored object. Each also anchors a transform at the building whose upgrade path is "uti-hangar".
 */
using com.torvinex.wolf.config;

public class HomeCanvasBattlePathProvider : PathDescription.PathProvider
{
	private static readonly System.Predicate<BuildingPosition> IsUpgrade =
		bp => bp.upgradePath_id == "uti-hangar";

	public override TimedPath GetPath()
	{
		var layoutConf = GetCanvasLayoutConfig();

		if(layoutConf.homeCanvasBattlePath == null)
		{
			layoutConf.homeCanvasBattlePath = new TimedPath();
		}

		return layoutConf.homeCanvasBattlePath;
	}
	
	public override void FixPosition(UnityEngine.Transform transform)
	{
		var layoutConf = GetCanvasLayoutConfig();
		
		var bPos = ArrayUtils.Find(layoutConf.setBuildingPositions, IsUpgrade);
		// Resetting to the origin first leaves the transform at zero, not at a stale position,
		// when no matching building is found.
		transform.position = UnityEngine.Vector3.zero;
		if(bPos != null)
		{
			transform.position = TileViewUtils.ModelToView(new UnityEngine.Vector3(bPos.x, bPos.y));
		}
	}
}

public class HomeCanvasReturnPathProvider : PathDescription.PathProvider
{
	private static readonly System.Predicate<BuildingPosition> IsUpgrade = 
		bp => bp.upgradePath_id == "uti-hangar";

	public override TimedPath GetPath()
	{
		var layoutConf = GetCanvasLayoutConfig();

		if(layoutConf.homeCanvasReturnPath == null)
		{
			layoutConf.homeCanvasReturnPath = new TimedPath();
		}

		return layoutConf.homeCanvasReturnPath;
	}
	
	public override void FixPosition(UnityEngine.Transform transform)
	{
		var layoutConf = GetCanvasLayoutConfig();
		
		var bPos = ArrayUtils.Find(layoutConf.setBuildingPositions, IsUpgrade);
		// As in the battle provider, the transform stays at the origin when no building matches.
		transform.position = UnityEngine.Vector3.zero;
		if(bPos != null)
		{
			transform.position = TileViewUtils.ModelToView(new UnityEngine.Vector3(bPos.x, bPos.y));
		}
	}
}
