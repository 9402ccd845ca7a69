/*
 * Upgrade context that also fills a pooled table with the buildings the player has unlocked.
 */
using UnityEngine;
using System.Collections.Generic;
using com.torvinex.wolf.config;


public class CanvasCtxCastle : CanvasContextUpgrade {
	[SerializeField]
	private CastleUnlockCell cellPrefab;
	
	[SerializeField]
	private SAPooledUITable table;
	
	public override void Populate(TileEntity entity) {
		// Captured before base.Populate overwrites CurrentEntity, so the table is rebuilt only
		// when a different entity is shown. The unlock list is still queried on every call.
		bool different = CurrentEntity != entity;
			
		base.Populate(entity);
		
		List<BuildingCastleUnlock> unlockedBuildings = TileWorldUtils.FindBuildingsUnlocked(Session.Instance.Profile);
		if(table) {
			if(different) {
				table.KeepInvisible = true;
				table.Populate(cellPrefab, unlockedBuildings, PopulateCell);
			}
		}
	}
	
	private void PopulateCell(CastleUnlockCell cell, BuildingCastleUnlock unlock) {
		cell.Populate(unlock);
	}
}
