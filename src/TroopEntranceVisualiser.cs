/*
 * Previews where a shuttle-delivered troop will land and what it will attack, on top of the arrow
 * path drawn by TroopVisualiser. Regenerate first lets the base class rebuild the arrows, which
 * sets path through GetSpawnPath. It then refreshes the destination overlay, the predicted-target
 * overlay, the target marker and the shuttle marker, which reads path. GetSpawnPath and
 * UpdateTargetUI both simulate with a temporary probe entity between PauseAndSaveDeterminism and
 * ResumeDeterminism.
 */
using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf.config;

public class TroopEntranceVisualiser : TroopVisualiser
{
	public DeployOverlayUI TargetPrefab;
	public DeployOverlayUI OverlayUIPrefab;
	public GameObject TargetWorldMarker;
	public GameObject ShuttleWorldMarker;

	private DeployOverlayUI overlayUi;
	private DeployOverlayUI targetUi;

	public override void Regenerate ()
	{
		base.Regenerate();
		UpdateDestinationUI ();
		UpdateTargetUI ();
		UpdateWorldMarker ();
		UpdateShuttleMarker();
	}

	void UpdateDestinationUI()
	{
		if (overlayUi == null && OverlayUIPrefab != null) {
			// The overlay is created once and kept; later calls only move it. The deployability
			// flag uses truncated coordinates, so (3.7, 2.2) is checked as tile (3, 2).
			overlayUi = RootUI.AddPrefab<DeployOverlayUI>(OverlayUIPrefab.gameObject);
			if (overlayUi != null) {
				overlayUi.SetTroop(troopTemplate);
			}
		}

		if (overlayUi != null) {
			overlayUi.UpdatePosition(new Vector3(deployX, deployY), TileWorld.Primary.DeployMap.CanDeployAt((int)deployX, (int)deployY));
		}
	}

	void UpdateWorldMarker()
	{
		if (TargetWorldMarker != null) {
			TargetWorldMarker.active = true;
			TargetWorldMarker.transform.position = TileViewUtils.ModelToView(new Vector3(deployX, deployY));
		}
	}

	private void UpdateShuttleMarker()
	{
		if (ShuttleWorldMarker != null) {
			// Shown only when there is a path and no shuttle for this troop is in the primary
			// world yet; it sits at the path's first point.
			if (path != null && path.Count > 0 && !TileWorldUtils.ShuttleExistsForTroop(troopTemplate, TileWorld.Primary)) {
				ShuttleWorldMarker.active = true;
				ShuttleWorldMarker.transform.parent = this.transform;
				ShuttleWorldMarker.transform.position = path[0];
			} else {
				ShuttleWorldMarker.active = false;
			}
		}
	}

	void UpdateTargetUI()
	{
		if (targetUi == null && TargetPrefab != null) {
			targetUi = RootUI.AddPrefab<DeployOverlayUI>(TargetPrefab.gameObject);
			if(targetUi != null) {
				targetUi.SetTroop(troopTemplate);
			}
		}
		if (targetUi != null) {
			TileWorld world = TileWorld.Primary;

			world.Determinism.PauseAndSaveDeterminism();

			// The probe entity is created at (-100, -100), made busy, and stripped of its
			// collider, tiles and targetability. It is removed at once, then moved to the deploy
			// point so its navigation can predict a target.
			TileEntity entity = world.Factory.Add(troopTemplate, world.OffensiveOwner, 0, -100, -100, 0);
			entity.Status.AddBusyLocker(entity.Status);
			entity.Position.ReleaseCollider();
			entity.Position.GiveUpTiles();
			entity.Status.ReleaseTargetable ();
			entity.RemoveImmediately();
			entity.Position.SetCenterPosition(new Vector3(deployX, deployY));

			TileEntity target = entity.Navigation.PredictTargetForUi();

			world.Determinism.ResumeDeterminism();

			// No predicted target leaves the target overlay at its previous position.
			if (target != null) {
				targetUi.UpdatePosition(target.CenterPosition, TileWorld.Primary.DeployMap.CanDeployAt((int)deployX, (int)deployY));
			}
		}
	}

	protected override List<Vector3> GetSpawnPath()
	{
		List<Vector3> SpawnPath = new List<Vector3> ();
		// Uses the same probe as UpdateTargetUI, but placed at the shuttle spawn point and run
		// through its entrance. The entrance navigation path is then converted from model to view
		// space.
		Vector3 spawnPoint = TileWorldUtils.GetShuttleSpawnPointForTroop(troopTemplate, TileWorld.Primary, new Vector2(deployX, deployY));

		TileWorld world = TileWorld.Primary;
		world.Determinism.PauseAndSaveDeterminism();

		TileEntity entity = world.Factory.Add(troopTemplate, world.OffensiveOwner, 0, -100, -100, 0);
		entity.Status.AddBusyLocker(entity.Status);
		entity.Position.ReleaseCollider();
		entity.Position.GiveUpTiles();
		entity.Status.ReleaseTargetable ();
		entity.RemoveImmediately();
		entity.Position.SetCenterPosition(spawnPoint);

		EntityEntrance entrance = entity.FindComponent<EntityEntrance>();
		// Without an entrance component the path stays empty, which also hides the shuttle marker.
		if (entrance != null) {
			entrance.StartEntrance (deployX, deployY);
			entrance.DoStartEntrance();

			EntranceNavigation nav = entity.FindComponent<EntranceNavigation>();
			if (nav != null) {
				List<Vector2> modelPath = nav.GetPath(0.8f);
				if (modelPath != null) {
					foreach (Vector2 pos in modelPath) {
						SpawnPath.Add (TileViewUtils.ModelToView (pos));
					}
				}
			}
		}

		world.Determinism.ResumeDeterminism();

		return SpawnPath;
	}

	public override void Deployed ()
	{
		base.Deployed();
		GameObjectUtils.SetActiveIfExists(ShuttleWorldMarker, false);
	}

	protected override void RemoveSelf ()
	{
		// The bool casts use Unity's object test, so already-destroyed overlays are skipped.
		if((bool)overlayUi) Destroy (overlayUi.gameObject);
		if((bool)targetUi) Destroy (targetUi.gameObject);
		GameObjectUtils.SetActiveIfExists(TargetWorldMarker, false);
		GameObjectUtils.SetActiveIfExists(ShuttleWorldMarker, false);
		base.RemoveSelf ();
	}

	public void Hide()
	{
		if((bool)overlayUi) overlayUi.gameObject.SetActive(false);
		if((bool)targetUi) targetUi.gameObject.SetActive(false);
		this.gameObject.SetActive(false);
	}

	public void Show()
	{
		if((bool)overlayUi) overlayUi.gameObject.SetActive(true);
		if((bool)targetUi) targetUi.gameObject.SetActive(true);
		this.gameObject.SetActive(true);
	}
}
