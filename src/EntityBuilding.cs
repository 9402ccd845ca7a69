/*
 * Runs a building's construction, upgrade and removal as timed jobs. StartBuilding, StartUpgrade
 * and StartRemove each set WorkInProgress and a target template, add a busy locker on Status and
 * notify the Owner. The target is the building's own template for construction, another template
 * for an upgrade, and null for removal. The start and finish times come from the relevant
 * template's upgradeSecs. FinishWork then marks the building built, replaces the entity with one
 * made from the target template, or removes the entity. The work state round-trips through the
 * layout transfer object as a start time and a target id.
 */
using System;
using com.torvinex.wolf.config;
using UnityEngine;


public class EntityBuilding : EntityComponent, EntityInteractable
{
	/// <summary>
	/// Set by EntityLargeWall on its hidden slave-wall entities; a non-null value makes
	/// EntitySelectable.Movable false.
	/// </summary>
	public  EntityBuilding  PlacementParent;
	public  TileEntity      ReplacedBy;
	/// <summary>
	/// Becomes true in FinishWork's construction branch or when any building state is loaded; while
	/// false, BeingBuilt is true even with no work in progress.
	/// </summary>
	public	bool 			built;


	/// <summary>
	/// Both events carry the target template, which is null for a removal.
	/// </summary>
	public	event Action<BuildingTemplate>	WorkStarted;
	public	event Action<BuildingTemplate>	WorkFinished;


	public	bool					WorkInProgress	{ get; private set; }
	public	BuildingTemplate		UpgradeTarget	{ get; private set; }
	public	DateTime				WorkStartTime	{ get; private set; }
	public	DateTime				WorkFinishTime	{ get; private set; }

	public  int EffectiveLevel
	{
		get
		{
			// A building under construction counts as level 0, whatever level its template has.
			return BeingBuilt ? 0 : Template.level;
		}
	}

	public	bool BeingBuilt
	{
		// True while constructing to its own template, or for any building not yet marked built.
		get { return UpgradeTarget == TemplateAsBuilding || !built; }
	}

	public	bool BeingUpgraded
	{
		get { return UpgradeTarget != null && UpgradeTarget != TemplateAsBuilding; }
	}

	public	bool BeingRemoved
	{
		// WorkInProgress is needed because UpgradeTarget is also null when the building is idle.
		get { return WorkInProgress && UpgradeTarget == null; }
	}


	public override void SetParent(TileEntity parent)
	{
		base.SetParent(parent);
	}


	public BuildingTemplate FindNextLevel(bool showHidden = false)
	{
		return EntityConfigUtils.FindNextBuildingLevel(TemplateAsBuilding, showHidden);
	}


	public	bool CanFinishWork()
	{
		// Ready once the finish time is at or before server time; for example, work started at
		// 10:00 with 60 seconds becomes finishable at 10:01.
		return WorkInProgress && WorkFinishTime.CompareTo(ServerTime.Instance.GetCurrentTime()) <= 0;
	}

	public	void	StartBuilding()
	{
		WorkInProgress = true;
		UpgradeTarget = TemplateAsBuilding;	// building to itself
		SetWorkStartTime(UpgradeTarget.upgradeSecs, ServerTime.Instance.GetCurrentTime());
		// Only FinishWork's construction branch removes this locker; the other branches remove the
		// entity itself.
		Status.AddBusyLocker(this);

		Owner.InvalidateBuilderCounts();

		if (WorkStarted != null)
			WorkStarted(UpgradeTarget);

		Owner.OnOwnedBuildingStartUpgrade(this);
	}

	public	void	StartUpgrade(BuildingTemplate targetUpgrade)
	{
		// A null target is ignored, with no state change and no events.
		if (targetUpgrade == null)
			return;

		WorkInProgress = true;
		UpgradeTarget = targetUpgrade;
		SetWorkStartTime(targetUpgrade.upgradeSecs, ServerTime.Instance.GetCurrentTime());
		Status.AddBusyLocker(this);

		Owner.InvalidateBuilderCounts();

		if (WorkStarted != null)
			WorkStarted(targetUpgrade);

		Owner.OnOwnedBuildingStartUpgrade(this);
	}

	public	void	StartRemove()
	{
		WorkInProgress = true;
		UpgradeTarget = null;
		// Removal lasts as long as the current template's upgradeSecs.
		SetWorkStartTime(TemplateAsBuilding.upgradeSecs, ServerTime.Instance.GetCurrentTime());
		Status.AddBusyLocker(this);

		Owner.InvalidateBuilderCounts();

		if (WorkStarted != null)
			WorkStarted(null);

		Owner.OnOwnedBuildingStartRemove(this);
	}

	public	void	SetBuildingReadyForCompletion(BuildingTemplate targetUpgrade)
	{
		WorkInProgress = true;
		UpgradeTarget = targetUpgrade;
		// Backdating the start by the full duration puts the finish time at now, so CanFinishWork
		// is true at once; for example, 300 s at time T gives start T-300 and finish T. No events
		// or owner callbacks fire here.
		SetWorkStartTime(targetUpgrade.upgradeSecs, ServerTime.Instance.GetCurrentTime().AddSeconds(-targetUpgrade.upgradeSecs));
		Status.AddBusyLocker(this);
	}

	public	void	TryAutoFinishWork()
	{
		// Only removals finish automatically; builds and upgrades wait for a press via
		// PressedOnCanvasView.
		if (BeingRemoved && CanFinishWork())
		{
			new comms.FinishBuildingWorkCommand(this).Enqueue();
		}
	}

	public	void	DebugUpgrade()
	{
		// showHidden includes hidden levels; if none exists, any work already in progress is still
		// finished.
		var nextLevel = FindNextLevel(true);
		if (nextLevel != null)
			StartUpgrade(nextLevel);

		if (WorkInProgress)
			FinishWork();
	}

	public	void	DebugDowngrade()
	{
		// Sets the target without timing; FinishWork takes the replacement branch only if the
		// building is built, otherwise it takes the construction branch.
		var prevLevel = EntityConfigUtils.FindBuildingByPathAndLevel(TemplateAsBuilding.buildingUpgradePath, Template.level - 1);
		if (prevLevel != null)
		{
			WorkInProgress = true;
			UpgradeTarget = prevLevel;
			FinishWork();
		}
	}

	public	void	DebugSetLevel(int level)
	{
		// Passing the current level makes the target equal the own template, so FinishWork just
		// marks the building built.
		var prevLevel = EntityConfigUtils.FindBuildingByPathAndLevel(TemplateAsBuilding.buildingUpgradePath, level);
		if (prevLevel != null)
		{
			WorkInProgress = true;
			UpgradeTarget = prevLevel;
			FinishWork();
		}
	}

	public	void	FinishWork()
	{
		// Returns early when idle, so a second call does nothing.
		if (!WorkInProgress)
			return;

		WorkInProgress = false;

		// The target is captured before UpgradeTarget is cleared, so WorkFinished still receives
		// it.
		var target = UpgradeTarget;

		if (BeingBuilt)
		{
			built = true;

			Status.RemoveBusyLocker(this);
			UpgradeTarget = null;

			Owner.OnOwnedBuildingFinishedBuild(this);
		}
		else if (UpgradeTarget != null)
		{
			// we're done updating, transform into a new entity
			var to = new LayoutEntity();
			Entity.PopulateToLayoutTO(to);
			to.entityId = UpgradeTarget.id;
			// Clearing the target id keeps the replacement entity from restoring an upgrade when
			// it loads this state.
			if (to.building != null)
				to.building.upgradeTargetId = null;

			// remove this one, but only give up tiles after we can keep the old Position
			Entity.Position.GiveUpTiles();
			Entity.Remove();

			var pos = Position.TopLeft;
			// The new entity reuses the id from the transfer object and takes the old top-left
			// tile.
			var replacedBy = World.Factory.Add(UpgradeTarget, Owner, (int) to.id, pos.x, pos.y);

			// ReplacedBy is used when switching creature types, so CreatureSpawner can change it's .Output;
			// it pops this Replacement off immediately
			ReplacedBy = replacedBy;

			// Loads the old entity's saved component state into the replacement after it has been
			// added.
			replacedBy.PopulateFromLayoutTO(to);

			UpgradeTarget = null;

			// The owner is notified with this old component, not with the replacement.
			Owner.OnOwnedBuildingFinishedUpgrade(this);
		}
		else
		{
			// no upgradeTarget => we're done removing/destroying this entity
			Entity.Remove();

			Owner.OnOwnedBuildingFinishedRemove(this);
		}

		// Builder counts are recomputed after every branch.
		Owner.InvalidateBuilderCounts();

		if (WorkFinished != null)
			WorkFinished(target);
	}


	public TimeSpan GetTimeRemainingToFinish()
	{
		// Negative once the finish time has passed.
		return WorkFinishTime.Subtract(ServerTime.Instance.GetCurrentTime());
	}

	public int GetSkipWorkCost()
	{
		return TimeCost.GetCostForTime(GetTimeRemainingToFinish());
	}


	private void SetWorkStartTime(int upgradeSecs, DateTime startTime)
	{
		WorkStartTime = startTime;
		WorkFinishTime = startTime.AddSeconds(upgradeSecs);
	}


	public override void PopulateFromLayoutTO(LayoutEntity to)
	{
		var state = to.building;
		if (state == null)
			return;

		// Any saved building state counts as built; a saved target equal to the template still
		// makes BeingBuilt true.
		built = true;

		Entity.VariantName	= state.variant;

		// A start time of 0 means no work was saved.
		if (state.upgradeStartTime > 0)
		{
			// An empty target id is read back as a removal in progress.
			if (string.IsNullOrEmpty(state.upgradeTargetId))
			{
				WorkInProgress = true;
				UpgradeTarget = null;
				SetWorkStartTime(TemplateAsBuilding.upgradeSecs, DateUtils.UnixTimeStampToDateTime(state.upgradeStartTime));
				Status.AddBusyLocker(this);
			}
			else
			{
				var target = Config.Shared.GetBuildingById(state.upgradeTargetId);
				if (target != null)
				{
					// only allow upgrading if template matches, OR it's a castle
					if (target == Template || World.Setup.CanHaveUpgradingState)
					{
						WorkInProgress = true;
						UpgradeTarget = target;
						SetWorkStartTime(UpgradeTarget.upgradeSecs, DateUtils.UnixTimeStampToDateTime(state.upgradeStartTime));
						Status.AddBusyLocker(this);
					}
					else
					{
						// A mismatched target is dropped silently when the setup disallows
						// upgrading states.
						WorkInProgress = false;
						UpgradeTarget = null;
					}
				}
				else
				{
					Logger.Error(ErrorCodes.BuildingError, "Target building upgrade id '" + state.upgradeTargetId + "' doesn't exist in Config.");
					WorkInProgress = false;
					UpgradeTarget = null;
				}
			}
		}
	}


	public override void PopulateToLayoutTO(LayoutEntity to)
	{
		var state = to.building;
		if (state == null)
			to.building = state = new BuildingState();

		state.variant = Entity.VariantName;

		// Removals save a null target id, which PopulateFromLayoutTO reads back as a removal.
		if (WorkInProgress)
		{
			state.upgradeStartTime	= DateUtils.DateTimeToUnixMSTimestamp(WorkStartTime);
			state.upgradeTargetId	= UpgradeTarget == null ? null : UpgradeTarget.id;
		}
		else
		{
			state.upgradeStartTime	= 0;
			state.upgradeTargetId	= null;
		}
	}


	public override void PopulateViewComponents(GameObject go)
	{
		base.PopulateViewComponents(go);

		NGUITools.AddMissingComponent<BuildingViewComponent>(go);

		if (TemplateAsBuilding.type == BuildingType.Castle)
		{
			NGUITools.AddMissingComponent<CastleViewComponent>(go);
		}

		// The overlay is shown if this level or the next visible level provides shuttles.
		if (EntityConfigUtils.ProvidesShuttles(Entity.TemplateAsBuilding))
		{
			UpgradeBuildingOverlay.Create(Entity);
		}
		else
		{
			var nextLevel = FindNextLevel(false);
			if (nextLevel != null && EntityConfigUtils.ProvidesShuttles(nextLevel))
			{
				UpgradeBuildingOverlay.Create(Entity);
			}
		}

	}


	public bool IsRemovableObstacle()
	{
		return TemplateAsBuilding.type == BuildingType.Obstacle;
	}

	public bool IsShuttle()
	{
		return TemplateAsBuilding.type == BuildingType.Shuttle;
	}

	public bool IsMoveable()
	{
		// Obstacles and shuttles are the only types reported as unmovable here.
		return !(IsRemovableObstacle() || IsShuttle());
	}

	public bool PressedOnCanvasView()
	{
		// Returns false, leaving the press unhandled here, until the finish time has passed.
		if (CanFinishWork())
		{
			var cmd = new comms.FinishBuildingWorkCommand(this);
			cmd.StartSequence();
			return true;
		}

		return false;
	}
}
