/*
 * Flies an entity along an entrance path driven by VehicleSubNavigationEntrance until the path
 * ends, it crosses onto a wall tile, a drag-targeted enemy comes into primary-ability range, or it
 * is attacked. StartEntrance must run before Tick or GetPath, since it creates the sub-navigation;
 * EndEntrance lands the entity at flight height and returns that drag-targeted enemy, if any.
 */
using System.Collections.Generic;
using com.torvinex.wolf.config;
using UnityEngine;

public class EntranceNavigation : EntityNavigation {
	
	bool isFinished;
	VehicleSubNavigationEntrance subNavigation;
	bool targetable;
	EntranceTemplate template;
	TileEntity enemyAtTarget;
	
	public EntranceNavigation() {

	}

	public bool IsComplete() {
		return isFinished;
	}


	public void StartEntrance(Vector2 target, EntranceTemplate entranceTemplate) {
		template = entranceTemplate;
		AnnounceWhenAttackedByTroop();
		Entity.Position.SetFlyingOverride(true);
		Travelling = true;
		
		if (GameFeatures.Instance.GamePlay_AttackDragTarget) {
			// The enemy is looked up near the drop point only when the drag-target feature is on;
			// otherwise it stays unset.
			enemyAtTarget = FindTargetForAbility(Abilities.PrimaryAbility, 0f, true, target, null, GameFeatures.Instance.GamePlay_AttackDragTargetRangeSq);
		}

		subNavigation = new VehicleSubNavigationEntrance();
		subNavigation.Init(Entity);
		subNavigation.SetEntrance(entranceTemplate);
		subNavigation.SetTargetPosition(target);
		targetable = !entranceTemplate.ignoredByDefences;

	}
	
	public TileEntity EndEntrance() {
		Travelling = false;
		Entity.Position.SetFlyingOverride(false);
		// Height is set to FlightHeight after the flying override is removed.
		Entity.Position.SetCenterPosition(new Vector3(Entity.CenterPosition.x, Entity.CenterPosition.y, Entity.Position.FlightHeight));
		return enemyAtTarget;
	}

	public override void Tick(float deltaTime) {
		ApplyNavigation(deltaTime);
	}

	protected override void ApplyNavigation(float deltaTime) {

		if (!isFinished) {

			// This tile is read before driving so it can be compared with the tile after the move.
			TileContainer container = Entity.World.Tiles.Get(Entity.CenterPosition.x, Entity.CenterPosition.y);

			subNavigation.Drive(deltaTime);

			if (subNavigation.HasReachedEndOfPath())
			{
				isFinished = true;
			}

			if (template == null || template.ignoresWalls == false)
			{
				var containerForPosition = Entity.World.Tiles.Get(Entity.CenterPosition.x, Entity.CenterPosition.y);
				// Only a move into a different tile that holds a wall ends the entrance, so
				// starting on a wall tile does not.
				if (container != containerForPosition && containerForPosition.GetWallSegment() != null)
				{
					isFinished = true;
				}
			}

			if (enemyAtTarget != null && Abilities.IsTargetInRangeForAbility(enemyAtTarget, Abilities.PrimaryAbility, false) )
			{
				isFinished = true;
			}
		}
	}

	public override bool ReachedTargetPosition() {
		Vector3 target3d = targetPosition;
		Vector3 position = Position.CenterPosition;
		target3d.z = position.z;
		// The target counts as reached within 0.75 of it, with height ignored, or once the entity
		// is at lower x and higher y; for target (5,5), position (4,6) counts.
		return Position.IsInRange(target3d, 0.75f) || (Position.CenterPosition.x < target3d.x && Position.CenterPosition.y > target3d.y);
	}

	protected override void OnReceivedAttack(EntityStatus status, AttackData attack) {
		// Any received attack ends the entrance.
		isFinished = true;
	}

	protected override Vector3 GetProjectedViewPosInternal(float deltaTime) {
		Vector3 pos = subNavigation.GetProjectedViewPosition(deltaTime);
		// The view's y is replaced by the model's z height.
		pos.y = Entity.CenterPosition.z;
		return pos;
	}

	public override bool IsTargetable()
	{
		return targetable;
	}

	public List<Vector2> GetPath(float resolution)
	{
		return subNavigation.GetPath(resolution);
	}
}
