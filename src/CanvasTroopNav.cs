/*
 * Drives a troop wandering the canvas world: each Tick either runs a set piece, waits, or walks a
 * list of waypoints, and it can hand longer trips to an EntityCanvasChangeForm component.
 * Destinations come from an assigned outpost, a temporary target set by celebrations, or a random
 * spot. GetFreePositionNear snaps each one to a free tile before FindBasicPath asks the tile grid
 * for a route. Edit mode, shuttle launches, dispatch and set pieces override wandering through
 * shared fields such as path, waitTime and timeSinceAltMode. The editor subscription is made on
 * the first Tick after SetParent and removed in OnRemoved.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CanvasTroopNav : EntityNavigation
{
	public CanvasTroopNav()
	{
	}

	public bool IsBackFromBattle { get; private set; }

	public override void SetParent(TileEntity parent)
	{
		base.SetParent(parent);

		// Stop environmental pathfinding collisions with this entity
		parent.Position.ReleaseCollider();

		if (TroopUtils.GetView(parent.TemplateAsTroop) != null)
		{
			// A troop without a view keeps the default multiplier of 1; otherwise its canvas walk
			// multiplier scales every walking step in Tick.
			this.canvasSpeedMultiplier = TroopUtils.GetView(parent.TemplateAsTroop).walkMoveMultiplierCanvas;
		}
		// Hooking up the editor waits until the first Tick, where World.Editor is read.
		this.firstFrame = true;
	}

	public override void OnRemoved()
	{
		base.OnRemoved();
		if (this.editor != null)
		{
			this.editor.EditModeChanged -= this.HandleEditModeChange;
		}
	}

	/// <summary>
	/// Returns early when the mode matches waitingForEditMode, so repeated notifications are
	/// ignored. Entering edit mode aims the troop just off the map at (Width+4, -4), then replaces
	/// one axis, chosen at random, with Id*2 wrapped into the map size. Example with Width 40 and
	/// Id 27, x chosen: 54 wraps to 14, giving (14, -4).
	/// </summary>
	private void HandleEditModeChange(bool editMode)
	{
		if (editMode == this.waitingForEditMode)
		{
			return;
		}

		if (editMode)
		{
			this.waitingForEditMode = true;
			Vector2 value = new Vector2((float)(World.Setup.Width + 4), -4f);
			if (this.World.UnSyncedRandom.Chance(0.5f))
			{
				value.x = (float)(this.Entity.Id * 2);
				while (value.x > (float)World.Setup.Width)
				{
					value.x -= (float)World.Setup.Width;
				}
			}
			else
			{
				value.y = (float)(this.Entity.Id * 2);
				while (value.y > (float)World.Setup.Height)
				{
					value.y -= (float)World.Setup.Height;
				}
			}

			// Without a change-form component the troop just stops where it is, because Tick
			// returns early while waitingForEditMode is set.
			if (Entity.FindComponent<EntityCanvasChangeForm>() != null)
			{
				this.Travelling = false;
				Entity.FindComponent<EntityCanvasChangeForm>().StartJourney(value.x, value.y);
				// Sets the form-change cooldown to a random value from 5 to 15.
				this.timeSinceAltMode = 5f + this.World.UnSyncedRandom.GetFloat() * 10f;
			}
		}
		else
		{
			this.waitingForEditMode = false;
			this.waitTime = 0f;
			// Clearing the path makes the next Tick choose a fresh destination instead of resuming
			// the route from before edit mode.
			if (this.path != null)
			{
				this.path.Clear();
			}
		}
	}

	/// <summary>
	/// True only when the entity has an EntityCanvasChangeForm component and its troop config has a
	/// canvas vehicle behaviour with changeForm set.
	/// </summary>
	private bool CanChangeForm()
	{
		bool canChangeForm;
		if (this.Entity.FindComponent<EntityCanvasChangeForm>() == null)
		{
			canChangeForm = false;
		}
		else
		{
			if (EntityConfigUtils.GetCanvasVehicleBehaviour(this.Entity.TemplateAsTroop) == null)
			{
				canChangeForm = false;
			}
			else
			{
				canChangeForm = (EntityConfigUtils.GetCanvasVehicleBehaviour(this.Entity.TemplateAsTroop).changeForm != null);
			}
		}
		return canChangeForm;
	}

	/// <summary>
	/// Order matters here. Set pieces come first and return early. The shuttle reappear countdown
	/// still runs while waiting for edit mode. Only after that do waiting, aimless walking or path
	/// following run.
	/// </summary>
	public override void Tick(float deltaTime)
	{
		if (this.firstFrame)
		{
			this.firstFrame = false;
			this.editor = this.World.Editor;
			if (this.editor != null)
			{
				this.editor.EditModeChanged += this.HandleEditModeChange;
				// Applies the current mode at once, so a troop that appears during edit mode
				// leaves immediately.
				this.HandleEditModeChange(this.editor.EditMode);
			}
			else
			{
				this.HandleEditModeChange(false);
			}
		}

		if (isInSetPiece)
		{
			UpdateSetPiece(deltaTime);
			return;
		}

		if (this.disappearedForShuttle != null && this.reappearFromShuttleCountdown > 0f)
		{
			this.reappearFromShuttleCountdown -= deltaTime;
			if (this.reappearFromShuttleCountdown <= 0f)
			{
				// Places the troop at the shuttle with a random x offset in [-o, +o] and a y
				// offset of +o, where o is Shuttle_CanvasSpawnOffset; with o = 2, x varies by up
				// to 2 either way and y is raised by 2.
				this.Entity.Position.SetCenterPosition(this.disappearedForShuttle.CenterPosition + new Vector3(-GameFeatures.Instance.Shuttle_CanvasSpawnOffset + this.World.UnSyncedRandom.GetFloat() * 2f * GameFeatures.Instance.Shuttle_CanvasSpawnOffset, GameFeatures.Instance.Shuttle_CanvasSpawnOffset, 0f));
				if (this.path != null)
				{
					this.path.Clear();
				}
				this.disappearedForShuttle = null;
			}
		}
		if (this.waitingForEditMode)
		{
			return;
		}
		// While waiting, the troop stands still. It faces along the outpost-to-troop vector, or
		// toward its temporary target; a target equal to its own entity, as set by
		// CelebrateLevelUp, turns it toward nothing.
		if (this.waitTime > 0f)
		{
			this.Travelling = false;
			this.waitTime -= deltaTime;
			if (this.AssignedOutpost != null)
			{
				this.Position.FaceVector(this.CenterPosition - this.AssignedOutpost.CenterPosition, false);
			}
			else if (this.temporaryTarget != null && this.temporaryTarget != this.Entity)
			{
				this.Position.FaceVector(this.temporaryTarget.CenterPosition - this.CenterPosition, false);
			}
			// Only a target already travelled to is dropped here. The cooldown is set to 10 so the
			// troop walks for a while before it can change form.
			if (this.waitTime <= 0f && this.temporaryTarget != null && this.hasTravelledToTemporaryTarget)
			{
				this.temporaryTarget = null;
				this.hasTravelledToTemporaryTarget = false;
				this.timeSinceAltMode = 10f;
			}
		}
		else
		{
			if (this.timeSinceAltMode > 0f)
			{
				this.timeSinceAltMode -= deltaTime;
			}

			// A busy locker, such as the one WatchShuttleLaunch adds, keeps the troop from moving.
			if (base.Status.Busy)
			{
				this.Travelling = false;
			}
			else
			{
				this.Travelling = true;
				if (this.aimlessWalkTime > 0f)
				{
					this.aimlessWalkTime -= deltaTime;
					Vector3 nextPosition = this.Position.Center + this.aimlessWalkDirection * this.WalkSpeed * deltaTime * this.canvasSpeedMultiplier;
					int attempt = 1;
					// Validity is judged per floored tile, so obstacles are checked only when the
					// step crosses into another tile.
					if (Mathf.FloorToInt(nextPosition.x) != Mathf.FloorToInt(this.Position.Center.x) || Mathf.FloorToInt(nextPosition.y) != Mathf.FloorToInt(this.Position.Center.y))
					{
						Vector3 originalHeading = this.aimlessWalkDirection;
						// Fans the heading out around the original in alternating turns: attempt 1
						// is +4°, 2 is -4°, 3 is +12°, 4 is -12°, up to +180° at attempt 45.
						while (!this.IsWalkPositionValid(nextPosition) && attempt < 46)
						{
							if (attempt % 2 == 1)
							{
								this.aimlessWalkDirection = Quaternion.AngleAxis((float)(4 * attempt), new Vector3(0f, 0f, 1f)) * originalHeading;
							}
							else
							{
								this.aimlessWalkDirection = Quaternion.AngleAxis((float)(-4 * (attempt - 1)), new Vector3(0f, 0f, 1f)) * originalHeading;
							}
							attempt++;
							nextPosition = this.Position.Center + this.aimlessWalkDirection * this.WalkSpeed * deltaTime * this.canvasSpeedMultiplier;
						}
					}
					// A counter of 46 means all 45 rotated headings were used. The walk ends, and
					// the cooldown is set negative so the next path search may change form at
					// once.
					if (attempt == 46)
					{
						this.aimlessWalkTime = -1f;
						this.timeSinceAltMode = -1f;
						this.Velocity = Vector3.zero;
						this.Travelling = false;
					}
					else
					{
						this.targetPosition = this.Entity.CenterPosition + this.aimlessWalkDirection;
						this.Velocity = this.aimlessWalkDirection * this.WalkSpeed * deltaTime * this.canvasSpeedMultiplier;
						this.Position.TranslateWithCollisions(this.Velocity, false, false, false);
						this.Position.FaceVector(this.Velocity, false);
					}
				}
				else
				{
					// No new path is searched while onDispatch is set.
					if ((this.path == null || this.path.Count == 0) && !this.onDispatch)
					{
						this.FindAndSetPath();
					}
					if (this.path != null && this.path.Count > 0)
					{
						this.targetPosition = this.path[0];
						if (this.ReachedTargetPosition())
						{
							this.path.RemoveAt(0);
							// Reaching the last waypoint starts a random wait from 0 to 5, plus 5
							// more when a temporary target is set, with a celebration if that
							// target is a building.
							if (this.path.Count == 0)
							{
								this.waitTime = this.World.UnSyncedRandom.GetFloat() * 5f;
								if (this.temporaryTarget != null)
								{
									this.waitTime += 5f;
									if (this.temporaryTarget.TemplateAsBuilding != null)
									{
										this.TriggerCelebrate();
									}
								}
							}
						}
						// Each step is capped at WalkSpeed * deltaTime * canvasSpeedMultiplier, so
						// the troop never overshoots the waypoint.
						this.Velocity = Vector3.ClampMagnitude(this.targetPosition - this.Position.Center, this.WalkSpeed * deltaTime * this.canvasSpeedMultiplier);
						bool pushed = this.Position.TranslateWithCollisions(this.Velocity, false, false, false);
						if (pushed && (this.targetPosition - this.Position.CenterPosition).sqrMagnitude < 10f)
						{
							this.targetPosition = this.Position.CenterPosition;
						}
						this.Position.FaceVector(this.Velocity, false);
					}
				}
			}
		}
	}

	/// <summary>
	/// A missing world or tile grid counts as valid; otherwise the floored tile must be inside the
	/// canvas walkable bounds and clear for driving.
	/// </summary>
	private bool IsWalkPositionValid(Vector3 pos)
	{
		return this.World == null || this.World.Tiles == null || (this.World.Tiles.IsTileWithinWalkableBoundsForCanvas(Mathf.FloorToInt(pos.x), Mathf.FloorToInt(pos.y)) && this.World.Tiles.TileIsClearForDriving(Mathf.FloorToInt(pos.x), Mathf.FloorToInt(pos.y)));
	}

	/// <summary>
	/// Chooses between walking and changing form. When the cooldown has run out and the troop can
	/// change form, a target farther than 10 units (squared distance over 100) starts a change-form
	/// journey instead. Nearer targets, and troops that cannot change form, walk through SetPath.
	/// </summary>
	private void FindAndSetPath()
	{
		Vector3? target;
		Vector2? destination = this.FindDestination();
		if (destination.HasValue)
		{
			target = destination.GetValueOrDefault();
		}
		else
		{
			target = null;
		}
		if (this.timeSinceAltMode <= 0f && this.CanChangeForm())
		{
			this.Travelling = false;
			EntityCanvasChangeForm entityCanvasChangeForm = this.Entity.FindComponent<EntityCanvasChangeForm>();
			if (entityCanvasChangeForm != null)
			{
				// With no outpost or temporary target, a random free spot near coordinates from 5
				// to 35 is picked.
				if (target == null)
				{
					target = new Vector3?(this.GetFreePositionNear(new Vector3((float)this.World.UnSyncedRandom.Range(5f, 35f), (float)this.World.UnSyncedRandom.Range(5f, 35f), 0f)));
				}
				if (target == null)
				{
					entityCanvasChangeForm.StartAimlessJourney();
					this.timeSinceAltMode = 5f + this.World.UnSyncedRandom.GetFloat() * 10f;
					return;
				}
				Vector3 toTarget = target.Value - this.Entity.CenterPosition;
				if (toTarget.sqrMagnitude > 100f)
				{
					entityCanvasChangeForm.StartJourney(target.Value.x, target.Value.y);
					this.timeSinceAltMode = 5f + this.World.UnSyncedRandom.GetFloat() * 10f;
					return;
				}
			}
		}
		this.SetPath(target);
	}

	/// <summary>
	/// A null destination becomes a free tile near a random point with both coordinates from 5 to
	/// 35.
	/// </summary>
	private void SetPath(Vector3? dest)
	{
		Vector3 destination = new Vector3(0f, 0f);
		if (dest != null)
		{
			destination = dest.Value;
		}
		else
		{
			destination = this.GetFreePositionNear(new Vector3((float)this.World.UnSyncedRandom.Range(5f, 35f), (float)this.World.UnSyncedRandom.Range(5f, 35f), 0f));
		}
		List<Vector2> list = this.FindBasicPath(destination.x, destination.y);
		if (list != null)
		{
			// Scans from the far end for the last node the troop can reach in a straight line,
			// then drops leading nodes; with 6 nodes and index 4 clear, three are removed and the
			// list starts at old index 3.
			for (int i = list.Count - 1; i >= 0; i--)
			{
				if (TileWorldUtils.IsPathBlocked(this.CenterPosition, list[i], this.World, null, false, true) == null)
				{
					for (int j = 0; j < i - 1; j++)
					{
						list.RemoveAt(0);
					}
					break;
				}
			}
		}
		// A route of one node or none is not adopted. The path stays as FindBasicPath left it:
		// empty, or holding only the clamped goal.
		if (list != null && list.Count > 1)
		{
			this.path = new List<Vector3>();
			for (int k = 0; k < list.Count; k++)
			{
				this.path.Add(list[k]);
			}
		}
	}

	/// <summary>
	/// Returns null when there is neither an outpost nor a temporary target. Choosing a
	/// temporary-target destination also marks it as travelled to, which later lets the wait in
	/// Tick clear it.
	/// </summary>
	private Vector2? FindDestination()
	{
		Vector2? result = null;
		if (this.AssignedOutpost != null)
		{
			result = new Vector2?(this.WithinRange(this.AssignedOutpost.CenterPosition, 3f));
		}
		else if (this.temporaryTarget != null)
		{
			this.hasTravelledToTemporaryTarget = true;
			// The range is 2 plus the target's physical radius, at least 3, when a template
			// exists: a radius of 1.5 gives 3.5, and a radius of 0.5 gives 3.
			float range = 2f;
			if (this.temporaryTarget.Template != null)
			{
				range += EntityTemplateCommonUtils.GetPhysicalRadius(this.temporaryTarget.Template);
				range = Mathf.Max(range, 3f);
			}
			result = new Vector2?(this.WithinRange(this.temporaryTarget.CenterPosition, range));
		}
		return result;
	}

	/// <summary>
	/// Picks a uniform point in the square of half-width range around pos, then snaps it to a free
	/// tile.
	/// </summary>
	private Vector2 WithinRange(Vector3 pos, float range)
	{
		return this.GetFreePositionNear(new Vector2(pos.x - range + this.World.UnSyncedRandom.GetFloat() * range * 2f, pos.y - range + this.World.UnSyncedRandom.GetFloat() * range * 2f));
	}

	/// <summary>
	/// Searches growing squares around desiredPos, beginning with the point itself at radius 0 and
	/// scanning x offsets, then y offsets. It returns the first tile with no blocker, or with a
	/// building walkable on canvas, and keeps desiredPos's fractional part. If nothing qualifies
	/// within twice the larger map side, it returns the last candidate checked, or desiredPos when
	/// none was in bounds.
	/// </summary>
	private Vector2 GetFreePositionNear(Vector2 desiredPos)
	{
		int radius = 0;
		Vector2 result = desiredPos;
		float maxRadius = Mathf.Max((float)this.World.Setup.Width, (float)this.World.Setup.Height) * 2f;
		while (radius < maxRadius)
		{
			for (int i = -radius; i <= radius; i++)
			{
				for (int j = -radius; j <= radius; j++)
				{
					// Tiles within 2 of the map edge are never tried.
					if (desiredPos.x + (float)i >= 2f && desiredPos.y + (float)j >= 2f && desiredPos.x + (float)i <= (float)(this.World.Setup.Width - 2) && desiredPos.y + (float)j <= (float)(this.World.Setup.Height - 2))
					{
						result.x = desiredPos.x + (float)i;
						result.y = desiredPos.y + (float)j;
						TileContainer tileContainer = this.World.Tiles.Get(result.x, result.y);
						if (tileContainer != null)
						{
							TileEntity wallOrBuildingOrObstacle = tileContainer.GetWallOrBuildingOrObstacle();
							if (wallOrBuildingOrObstacle == null || (wallOrBuildingOrObstacle.TemplateAsBuilding != null && wallOrBuildingOrObstacle.TemplateAsBuilding.walkableOnCanvas))
							{
								return result;
							}
						}
					}
				}
			}
			radius++;
		}
		return result;
	}

	/// <summary>
	/// Empties the member path, then clamps the goal to at most half a tile outside the map; a
	/// clamped goal is stored in path and used for the search. Returns the tile grid's route, which
	/// SetPath copies into path.
	/// </summary>
	private List<Vector2> FindBasicPath(float x, float y)
	{
		if (this.path == null)
		{
			this.path = new List<Vector3>();
		}
		this.path.Clear();
		float margin = 0.5f;
		Vector3 clamped = new Vector3(Mathf.Clamp(x, -margin, (float)this.World.Setup.Width + margin), Mathf.Clamp(y, -margin, (float)this.World.Setup.Height + margin));
		if (clamped.x != x || clamped.y != y)
		{
			this.path.Add(clamped);
			x = clamped.x;
			y = clamped.y;
		}
		CanvasTroopPathFinderControls pathFindingControls = new CanvasTroopPathFinderControls(this.Entity);
		return this.World.Tiles.FindPath(this.CenterPosition, new Vector2(x, y), pathFindingControls);
	}

	/// <summary>
	/// An id of 0 unassigns the outpost, and an unknown id changes nothing. A new outpost clears
	/// the path so the next Tick routes toward it.
	/// </summary>
	public void SetOutpost(int buildingId)
	{
		if (buildingId == 0)
		{
			if (this.AssignedOutpost != null)
			{
				this.AssignedOutpost = null;
			}
		}
		else
		{
			TileEntity entityById = base.Owner.World.Entities.GetEntityById((uint)buildingId);
			if (entityById != null && this.AssignedOutpost != entityById)
			{
				this.AssignedOutpost = entityById;
				if (this.path != null)
				{
					this.path.Clear();
				}
			}
		}
	}

	public bool CelebrateNewBuilding(EntityBuilding building)
	{
		bool accepted;
		// Refused when an outpost is assigned, when building is null, or when this is not the
		// entity's active navigation.
		if (this.AssignedOutpost != null || building == null || this.Entity.Navigation != this)
		{
			accepted = false;
		}
		else if (this.Entity.TemplateAsTroop != null)
		{
			// A null path makes the next moving Tick call FindAndSetPath, which heads for the
			// building.
			this.path = null;
			this.temporaryTarget = building.Entity;
			accepted = true;
		}
		else
		{
			accepted = false;
		}
		return accepted;
	}

	public void TriggerCelebrate()
	{
		this.Entity.TriggerAnimationEvent("Celebrate");
	}

	/// <summary>
	/// The busy locker keeps Tick from moving the troop until the shuttle is removed or its state
	/// changes to anything other than LeavingForBattle. The locked flag makes the release and the
	/// unsubscription happen once, even if both events fire.
	/// </summary>
	public void WatchShuttleLaunch(ShuttleNavigation shuttleNavigation)
	{
		if (this.Entity.TemplateAsTroop != null)
		{
			this.Entity.TriggerAnimationEvent("Celebrate");
			this.temporaryTarget = null;
			this.StopTravelling();

			bool locked = true;
			shuttleNavigation.Entity.Removed += handleShuttleRemoved;
			shuttleNavigation.StateChanged += handleStateChanged;

			void unlockShuttleNav()
			{
				if (locked)
				{
					this.Status.RemoveBusyLocker(this);
					locked = false;
					shuttleNavigation.Entity.Removed -= handleShuttleRemoved;
					shuttleNavigation.StateChanged -= handleStateChanged;
				}
			}

			void handleShuttleRemoved(TileEntity obj)
			{
				unlockShuttleNav();
			}

			void handleStateChanged(ShuttleNavigation.State newState)
			{
				if (newState != ShuttleNavigation.State.LeavingForBattle)
				{
					unlockShuttleNav();
				}
			}

			this.Status.AddBusyLocker(this);
		}
	}

	/// <summary>
	/// Only a change of value does anything. With a change-form component, the troop follows the
	/// fixed route out along y = 12 from x 40 to 120, or back along y = 14 from 120 to 40.
	/// </summary>
	public void SetDispatch(bool dispatch)
	{
		// Check for change
		if (dispatch != this.onDispatch)
		{
			this.onDispatch = dispatch;
			if (this.Entity.FindComponent<EntityCanvasChangeForm>() != null)
			{
				this.Travelling = false;
				if (dispatch)
				{
					this.Entity.FindComponent<EntityCanvasChangeForm>().StartDispatchJourney(CanvasTroopNav.dispatchPath);
				}
				else
				{
					this.Entity.FindComponent<EntityCanvasChangeForm>().StartDispatchJourney(CanvasTroopNav.dispatchReturnPath);
				}
				this.timeSinceAltMode = 5f + this.World.UnSyncedRandom.GetFloat() * 10f;
			}
		}
	}

	/// <summary>
	/// For the same shuttle, a countdown from 0.2 to 3 starts, after which Tick places the troop
	/// beside it. For a different shuttle, the troop is placed at once on a free tile near a random
	/// point from 10 to 40 on each axis. If the troop has not disappeared, nothing happens.
	/// </summary>
	public void ReappearForShuttleEntrance(ShuttleNavigation shuttleNavigation)
	{
		if (this.disappearedForShuttle == shuttleNavigation)
		{
			this.IsBackFromBattle = true;
			this.reappearFromShuttleCountdown = this.World.UnSyncedRandom.Range(0.2f, 3f);
		}
		else if (this.disappearedForShuttle != null)
		{
			this.disappearedForShuttle = null;
			if (World != null && Entity != null)
			{
				Entity.Position.SetCenterPosition(GetFreePositionNear(new Vector3(10f + World.UnSyncedRandom.GetFloat() * 30f, 10f + World.UnSyncedRandom.GetFloat() * 30f, 0f)));
				if (this.path != null)
				{
					this.path.Clear();
				}
			}
		}
	}

	/// <summary>
	/// The negative countdown stops Tick from bringing the troop back until
	/// ReappearForShuttleEntrance sets a new one. The wait is cleared so movement resumes after the
	/// troop reappears.
	/// </summary>
	public void DisappearForShuttleEntrance(ShuttleNavigation shuttleNavigation)
	{
		this.waitTime = 0f;
		this.reappearFromShuttleCountdown = -1f;
		this.disappearedForShuttle = shuttleNavigation;
		this.Entity.Position.SetCenterPosition(1000f, 1000f, 0f);
	}

	public bool IsDisappearedForShuttle()
	{
		return this.disappearedForShuttle != null;
	}

	/// <summary>
	/// Targeting its own entity gives a 5-unit wait facing nothing in particular; when it ends, the
	/// target is cleared and the cooldown is set to 10.
	/// </summary>
	public void CelebrateLevelUp()
	{
		if (this.Entity.TemplateAsTroop != null)
		{
			this.Entity.TriggerAnimationEvent("Celebrate");
			this.temporaryTarget = this.Entity;
			this.hasTravelledToTemporaryTarget = true;
			this.waitTime = 5f;
		}
	}

	/// <summary>
	/// Marks the route for checking in UpdateSetPiece.
	/// </summary>
	public void SetSetPieceTarget(Vector3 target)
	{
		this.setPieceTarget = target;
		this.setPieceInvalidated = true;
	}

	public void StartSetPiece(float speed)
	{
		this.isInSetPiece = true;
		this.setPieceSpeed = speed;
	}

	public void EndSetPiece()
	{
		this.isInSetPiece = false;
	}

	/// <summary>
	/// Within sqrt(2.5), about 1.58, of the target, the path is dropped and the troop heads
	/// straight for it. Otherwise an existing path whose end is that close gets the target
	/// appended, and any other case rebuilds the path. Moves with Translate rather than
	/// TranslateWithCollisions, at setPieceSpeed per unit of deltaTime.
	/// </summary>
	private void UpdateSetPiece(float deltaTime)
	{
		if (!this.waitingForEditMode)
		{
			if (this.setPieceInvalidated)
			{
				Vector3 offset = this.Entity.CenterPosition - this.setPieceTarget;
				if (offset.sqrMagnitude < 2.5f)
				{
					this.path = null;
				}
				else if (this.path == null || this.path.Count == 0)
				{
					this.SetPath(new Vector3?(this.setPieceTarget));
				}
				else
				{
					offset = this.path[this.path.Count - 1] - this.setPieceTarget;
					if (offset.sqrMagnitude < 2.5f)
					{
						this.path.Add(this.setPieceTarget);
					}
					else
					{
						this.SetPath(new Vector3?(this.setPieceTarget));
					}
				}
			}
			this.targetPosition = this.setPieceTarget;
			if (this.path != null && this.path.Count > 0)
			{
				this.targetPosition = this.path[0];
				if (this.ReachedTargetPosition())
				{
					this.path.RemoveAt(0);
				}
			}
			this.Velocity = Vector3.ClampMagnitude(this.targetPosition - this.Position.Center, deltaTime * this.setPieceSpeed);
			// Steps shorter than 0.01 count as stopped.
			if (this.Velocity.sqrMagnitude < 0.0001f)
			{
				this.Travelling = false;
			}
			else
			{
				this.Travelling = true;
				this.Position.Translate(this.Velocity);
				this.Position.FaceVector(this.Velocity, false);
			}
		}
	}

	public void TriggerCelebrateIfNearSetPieceTarget()
	{
		// Near means within about 0.316 (squared distance 0.1).
		if ((this.Entity.CenterPosition - this.setPieceTarget).sqrMagnitude < 0.1f)
		{
			this.TriggerCelebrate();
		}
	}

	private static readonly List<Vector3> dispatchPath = new List<Vector3>
	{
		new Vector3(40f, 12f, 0f),
		new Vector3(120f, 12f, 0f)
	};

	private static readonly List<Vector3> dispatchReturnPath = new List<Vector3>
	{
		new Vector3(120f, 14f, 0f),
		new Vector3(40f, 14f, 0f)
	};

	/// <summary>
	/// Waypoints still to reach; index 0 is the current one and is removed on arrival.
	/// </summary>
	protected List<Vector3> path = new List<Vector3>();

	private float canvasSpeedMultiplier = 1f;

	private float waitTime;

	/// <summary>
	/// Form-change cooldown. It counts down in Tick, and at or below 0 FindAndSetPath may start a
	/// change-form journey.
	/// </summary>
	private float timeSinceAltMode;

	private WorldEditor editor;

	/// <summary>
	/// Set while edit mode is on; Tick skips all movement while it holds.
	/// </summary>
	private bool waitingForEditMode;

	private TileEntity AssignedOutpost;

	private TileEntity temporaryTarget;

	/// <summary>
	/// Set once a destination toward temporaryTarget is chosen; only then does the wait end by
	/// clearing the target.
	/// </summary>
	private bool hasTravelledToTemporaryTarget;

	private bool onDispatch;

	private float aimlessWalkTime;

	private Vector3 aimlessWalkDirection;

	private bool firstFrame;

	private bool wasEditMode;

	/// <summary>
	/// Positive while a reappearance is pending; negative after DisappearForShuttleEntrance.
	/// </summary>
	private float reappearFromShuttleCountdown;

	private ShuttleNavigation disappearedForShuttle;

	private bool isInSetPiece;

	private Vector3 setPieceTarget;

	private bool setPieceInvalidated;

	private float setPieceSpeed;
}
