/*
 * Runs a builder drone tied to a pad building. MainTaskLoop is a coroutine loop: while a work
 * building is valid and not being moved, it wakes the drone in its cradle, releases it from the
 * pad and hands off to BuilderWorkTask; otherwise it flies the drone home and returns it to the
 * pad. Travel tasks wait for a path-finding cycle, then fill path and follow it. Work is one
 * flight to a random point around the building, followed by repeated arcs around it. SetState
 * fires an animation event named after each new DroneState.
 */
using System;
using System.Collections;
using UnityEngine;

public class DroneNav : VillagerNav
{
	public DroneNav()
	{
		this.EditModeWalkSpeedIncrease = 0.5f;
	}

	public DroneNav.DroneState state { get; private set; }

	/// <summary>
	/// Looks up the pad's view component when needed and caches it once found; it stays null while
	/// there is no home, view or world view.
	/// </summary>
	private DronePadViewComponent DronePad
	{
		get
		{
			if (this._dronePad == null && this.home != null && this.home.Entity != null && WorldView.Current != null)
			{
				EntityView entityView = WorldView.Current.FindView(this.home.Entity);
				if (entityView != null)
				{
					this._dronePad = entityView.FindViewComponent<DronePadViewComponent>();
				}
			}
			return this._dronePad;
		}
	}

	/// <summary>
	/// The docking position is computed once per pad placement; OnPadMoved clears dockSet so it is
	/// computed again.
	/// </summary>
	private Vector3 DockingPosition
	{
		get
		{
			if (!this.dockSet && this.home != null)
			{
				this._homePos = this.GetDroneDockingPosition(this.home);
				this.dockSet = true;
			}
			return this._homePos;
		}
	}

	/// <summary>
	/// Unsubscribes from the old pad before subscribing to the new one, so only the current pad's
	/// moves reset the dock.
	/// </summary>
	public void SetHome(EntityBuilding home)
	{
		if (this.home != null)
		{
			this.home.Position.Moved -= this.OnPadMoved;
		}
		this.home = home;
		home.Position.Moved += this.OnPadMoved;
		this.SetTargetEntity(home.Entity, false, false);
	}

	protected void OnPadMoved(EntityPosition newPosition)
	{
		this.dockSet = false;
	}

	public override void SetParent(TileEntity parent)
	{
		this.state = DroneNav.DroneState.InactiveInCradle;
		base.SetParent(parent);

		// Stop environmental pathfinding collisions with this entity
		this.Position.ReleaseCollider();
	}

	/// <summary>
	/// Stale work, either removed or no longer in progress, is cleared here as a side effect, which
	/// retargets the drone to home.
	/// </summary>
	public bool HasValidWork()
	{
		bool isValid = this.work != null && !this.work.Entity.IsRemoved && this.work.WorkInProgress;
		if (!isValid && this.work != null)
		{
			this.SetWork(null);
		}
		return isValid;
	}

	public void SetWork(EntityBuilding work)
	{
		this.work = work;
		if (work != null)
		{
			this.SetTargetEntity(work.Entity, false, false);
		}
		else if (this.home != null)
		{
			this.SetTargetEntity(this.home.Entity, false, false);
		}
	}

	/// <summary>
	/// While the target entity's Selectable reports Moving, the drone does not work.
	/// </summary>
	private bool CanMove()
	{
		return this.TargetEntity.Selectable == null || !this.TargetEntity.Selectable.Moving;
	}

	private bool ShouldBeWorking()
	{
		return this.HasValidWork() && this.CanMove();
	}

	/// <summary>
	/// Zero tolerance: only the exact docking position counts, which is why TravelHomeTask adds it
	/// as the final node.
	/// </summary>
	private bool AtHome()
	{
		return this.Position.IsInRange(this.DockingPosition, 0f);
	}

	/// <summary>
	/// Each loop pass advances waking by one step: InactiveInCradle becomes ActiveInCradle, then
	/// the pad is released and the state becomes TakingOff. Work starts only once the pad reports
	/// released.
	/// </summary>
	protected override IEnumerator MainTaskLoop()
	{
		while (!this.Entity.IsRemoved)
		{
			if (this.ShouldBeWorking())
			{
				if (this.DronePad != null && this.DronePad.HasReleased())
				{
					yield return this.BuilderWorkTask();
				}
				else if (this.state == DroneNav.DroneState.InactiveInCradle)
				{
					this.SetState(DroneNav.DroneState.ActiveInCradle);
					yield return 1f;
				}
				else if (this.state == DroneNav.DroneState.ActiveInCradle)
				{
					if (this.DronePad != null)
					{
						this.DronePad.DroneRelease();
					}
					this.SetState(DroneNav.DroneState.TakingOff);
					yield return 1f;
				}
			}
			else if (!this.AtHome())
			{
				yield return this.BuilderHomeTask();
			}
			else if (this.DronePad != null && this.DronePad.HasReleased())
			{
				this.DronePad.DroneReturn();
				yield return 1f;
			}
			else
			{
				this.SetState(DroneNav.DroneState.InactiveInCradle);
				yield return 3f;
			}
			yield return null;
		}
		yield break;
	}

	/// <summary>
	/// The first pass flies to an orbit point and later passes arc around the building.
	/// BuilderHomeTask and EditModeTask reset isAtTarget, so the next round of work starts with a
	/// fresh flight.
	/// </summary>
	private IEnumerator BuilderWorkTask()
	{
		while (this.ShouldBeWorking())
		{
			if (!this.isAtTarget)
			{
				this.isAtTarget = true;
				yield return this.TravelToBuildingTask(this.work);
			}
			else
			{
				yield return this.OrbitBuildingTask(this.work);
			}
			this.Position.FaceToTarget();
			this.SetState(DroneNav.DroneState.Working);
			yield return 10f;
		}
		yield break;
	}

	private IEnumerator BuilderHomeTask()
	{
		this.isAtTarget = false;
		while (!this.AtHome())
		{
			yield return this.TravelHomeTask();
		}
		yield break;
	}

	private IEnumerator TravelHomeTask()
	{
		while (!this.Tiles.HasCycleToPathFind())
		{
			yield return null;
		}
		this.SetState(DroneNav.DroneState.Walking);

		this.SetPathTo(this.DockingPosition, 0f);
		this.path.Add(this.DockingPosition);

		yield return this.FollowPathTask();
		yield break;
	}

	/// <summary>
	/// Uses the pad view's spawn node converted to view coordinates, falling back to the building
	/// centre when there is no pad view or no node.
	/// </summary>
	private Vector3 GetDroneDockingPosition(EntityBuilding targetBuilding)
	{
		if (this.DronePad != null)
		{
			GameObject droneSpawnNode = this.DronePad.GetDroneSpawnNode();
			if (droneSpawnNode != null)
			{
				return TileViewUtils.ModelToView(droneSpawnNode.transform.position);
			}
		}
		return targetBuilding.CenterPosition;
	}

	/// <summary>
	/// buildingRadius is half the diagonal of the target's footprint, and optimalDistance adds
	/// about 0.707 to it; for a 3x3 building these are about 2.12 and 2.83.
	/// </summary>
	public override void SetTargetEntity(TileEntity value, bool soft = false, bool highPriority = false)
	{
		base.SetTargetEntity(value, soft, highPriority);
		float halfWidthSquared = value.Position.TileWidth * 0.5f * (value.Position.TileWidth * 0.5f);
		float halfHeightSquared = value.Position.TileHeight * 0.5f * (value.Position.TileHeight * 0.5f);
		this.buildingRadius = Mathf.Sqrt(halfWidthSquared + halfHeightSquared);
		this.optimalDistance = this.buildingRadius + Mathf.Sqrt(2f) * 0.5f;
	}

	private IEnumerator TravelToBuildingTask(EntityBuilding targetBuilding)
	{
		while (!this.Tiles.HasCycleToPathFind())
		{
			yield return null;
		}
		this.SetState(DroneNav.DroneState.Walking);

		Vector3 orbitPosition = this.CreateRandomBuildingOrbitPosition(targetBuilding);
		this.SetPathTo(orbitPosition, 0f);
		this.path.Add(new Vector3(orbitPosition.x, orbitPosition.y));
		Logger.DebugCh("tileworld", new object[]
		{
			"Drone target " + orbitPosition
		});

		yield return this.FollowPathTask();
		yield break;
	}

	private IEnumerator OrbitBuildingTask(EntityBuilding targetBuilding)
	{
		while (!this.Tiles.HasCycleToPathFind())
		{
			yield return null;
		}

		this.SetState(DroneNav.DroneState.Walking);
		this.SetOrbitPathTo(this.CreateRandomBuildingOrbitPosition(targetBuilding), targetBuilding.CenterPosition);

		yield return this.FollowPathTaskStaring();
	}

	/// <summary>
	/// Builds an arc: each node turns the offset from targetCenter by at most 0.25 radians and
	/// keeps its length (maxMagnitudeDelta 0). The arc therefore stays at the drone's current
	/// distance and ends pointing toward targetPos; a 90° turn gives 7 nodes.
	/// </summary>
	protected void SetOrbitPathTo(Vector3 targetPos, Vector3 targetCenter)
	{
		this.path.Clear();
		Vector3 startOffset = this.Position.CenterPosition - targetCenter;
		Vector3 targetOffset = targetPos - targetCenter;
		Vector3 offset = startOffset;
		Vector3 node = this.CenterPosition;
		while (!offset.Equals(targetOffset))
		{
			Vector3 rotated = Vector3.RotateTowards(offset, targetOffset, 0.25f, 0f);
			if (!rotated.Equals(offset))
			{
				offset = rotated;
				node = targetCenter + offset;
				this.path.Add(new Vector3(node.x, node.y));
			}
			else
			{
				break;
			}
		}
	}

	protected IEnumerator FollowPathTaskStaring()
	{
		while (this.path.Count > 0)
		{
			this.SetNextPathNode();
			while (!this.ReachedTargetPosition())
			{
				this.ApplyNavigation(this.World.TickDeltaTime);
				this.Position.FaceToTarget();
				this.Travelling = true;
				yield return null;
			}
		}
		this.path.Clear();
		this.Travelling = false;
		yield break;
	}

	/// <summary>
	/// The offset always has length optimalDistance, so the point lies on that circle; the zero
	/// starting offset forces at least one pass.
	/// </summary>
	private Vector3 CreateRandomBuildingOrbitPosition(EntityBuilding targetBuilding)
	{
		Vector3 offset = new Vector3(0f, 0f, 0f);
		while (offset.magnitude < this.buildingRadius || offset.magnitude > this.optimalDistance)
		{
			float angle = this.World.UnSyncedRandom.Range(0f, TWO_PI);
			offset = new Vector3(this.optimalDistance * Mathf.Cos(angle), this.optimalDistance * Mathf.Sin(angle));
		}
		return targetBuilding.CenterPosition + offset;
	}

	/// <summary>
	/// Tolerance of 0.1 units.
	/// </summary>
	public override bool ReachedTargetPosition()
	{
		return this.Position.IsInRange(this.targetPosition, 0.1f);
	}

	public void SetState(DroneNav.DroneState newState)
	{
		if (newState != this.state)
		{
			string name = newState.ToString();
			this.Entity.TriggerAnimationEvent(name);
			this.state = newState;
		}
	}

	/// <summary>
	/// Clears isAtTarget before the base edit-mode task, so work resumes with a flight rather than
	/// an orbit.
	/// </summary>
	protected override IEnumerator EditModeTask()
	{
		this.isAtTarget = false;
		return base.EditModeTask();
	}

	private EntityBuilding home;

	private EntityBuilding work;

	private bool isAtTarget;

	private float buildingRadius;

	private float optimalDistance;

	private DronePadViewComponent _dronePad;

	private bool dockSet;

	private Vector3 _homePos;

	private const float TWO_PI = 6.2831855f;

	public enum DroneState
	{
		InactiveInCradle,
		ActiveInCradle,
		TakingOff,
		Walking,
		Working
	}
}
