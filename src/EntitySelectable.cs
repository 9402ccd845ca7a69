/*
 * Handles selection and drag-moving of an entity. StartMoving records the ground position.
 * UpdateMoving places the entity at that origin plus the drag delta, taking tiles where the spot
 * is free and giving them up where it is not. FinishMoving ends the drag at the current spot and
 * CancelMoving returns it to the origin; both reset the lift and take tiles. While moving, Tick
 * lifts the entity on z with a sine bob.
 */
using System;
using UnityEngine;


public class EntitySelectable : EntityComponent
{
	public          bool Placeholder;

	private bool    selected;

	/// <summary>
	/// Only z is used; it keeps the lift while dragging and is subtracted again in IsValid.
	/// </summary>
	private Vector3 floatingOffset;
	private float   floatingHeight;
	private int     floatingTick;


	public  event Action<EntitySelectable, bool>        SelectionChanged;
	public  event Action<EntitySelectable>              StartedMoving;
	public  event Action<EntitySelectable, Vector3>     FinishedMoving;
	public  event Action<EntitySelectable>              CancelledMoving;


	public bool Selected
	{
		get { return selected; }
		set
		{
			// SelectionChanged fires only on an actual change.
			if (selected != value)
			{
				selected = value;
				if (SelectionChanged != null)
					SelectionChanged(this, selected);
			}
		}
	}

	public bool                 Moving				{ get; private set; }
	public Vector3              PositionBeforeMove	{ get; private set; }
	public bool                 Moved				{ get; private set; }


	public bool Movable
	{
		// Slave walls (PlacementParent set), obstacles, shuttles and templates tagged notMovable
		// cannot move.
		get { return Building.PlacementParent == null && Building.IsMoveable() && HasMovableTag; }
	}

	public bool HasMovableTag
	{
		get { return !EntityConfigUtils.HasTag(Template, "notMovable"); }
	}

	public bool IsSelectableByAttacker
	{
		get { return !EntityConfigUtils.HasTag(Template, "notSelectableByAttacker"); }
	}

	public override void Tick(float deltaTime)
	{
		if (Moving)
		{
			// After eight resting ticks, the height rises 4 units/s up to 0.4, plus a sine of
			// amplitude 0.4 advancing 0.01 per tick; at deltaTime 0.05 it reaches the cap within
			// two ticks.
			if (floatingTick >= 8)
			{
				var lastZ = floatingOffset.z;
				const float up = 4;
				const float upMax = 0.4f;
				floatingHeight = Mathf.Clamp(floatingHeight + deltaTime * up, 0, upMax);
				const float upMaxSpeed = 0.01f;
				const float upMaxPing = upMax;
				var floatingPing = Mathf.Sin((floatingTick - 8) * upMaxSpeed) * upMaxPing;
				lastZ = floatingHeight + floatingPing;

				if (floatingOffset.z != lastZ)
				{
					floatingOffset.z = lastZ;
					var floatingPos = CenterPosition;
					floatingPos.z = lastZ;
					Position.SetCenterPosition(floatingPos);
				}
			}

			floatingTick += 1;
		}
	}


	public void StartMoving()
	{
		Moving = true;
		Moved = false;
		PositionBeforeMove = ResetZ(Position.Center);

		if (StartedMoving != null)
			StartedMoving(this);
	}

	public void UpdateMoving(Vector3 deltaGroundPosition)
	{
		var newPos = PositionBeforeMove + deltaGroundPosition + floatingOffset;

		var extraBorder = 5;
		// For example, x=12.5 gives extraWidth 5.5, so x is clamped to [-5.5, Width+5.5].
		var extraWidth = extraBorder + newPos.x - Mathf.Floor(newPos.x);	// this is a dirty hack; we need to keep 2x2 walls in-grid
		var extraHeight = extraBorder + newPos.y - Mathf.Floor(newPos.y);

		newPos.x = Mathf.Clamp(newPos.x, -extraWidth, World.Setup.Width + extraWidth);
		newPos.y = Mathf.Clamp(newPos.y, -extraHeight, World.Setup.Height + extraHeight);

		if (Position.Center != newPos)
		{
			Moved = true;
			// A valid spot moves the entity and then takes tiles; an invalid one gives up tiles at
			// the old spot before moving.
			if (IsValidAt(newPos))
			{
				Position.SetCenterPosition(newPos);
				Position.TakeUpTiles();
			}
			else
			{
				Position.GiveUpTiles();
				Position.SetCenterPosition(newPos);
			}
		}
	}

	public void FinishMoving()
	{
		Moving = false;
		Moved = false;
		ResetFloater();
		Position.TakeUpTiles();

		var pos = ResetZ(CenterPosition);
		Position.SetCenterPosition(pos);

		if (FinishedMoving != null)
			FinishedMoving(this, PositionBeforeMove);
	}

	public void CancelMoving()
	{
		Moving = false;
		ResetFloater();
		PositionBeforeMove = ResetZ(PositionBeforeMove);
		Position.SetCenterPosition(PositionBeforeMove);
		Position.TakeUpTiles();

		if (CancelledMoving != null)
			CancelledMoving(this);
	}

	private Vector3 ResetZ(Vector3 pos)
	{
		pos.z = 0;
		return pos;
	}

	private void ResetFloater()
	{
		floatingTick = 0;
		floatingOffset.z = floatingHeight = 0;
	}

	public bool IsValid()
	{
		// The floating offset is removed so the lift doesn't affect validity.
		return IsValidAt(CenterPosition - floatingOffset);
	}

	private	bool IsValidAt(Vector3 center)
	{
		if (!Position.IsCenterPositionWithinTileBounds(center))
			return false;

		var valid = true;
		Position.ForEachTileAroundCenterPosition(center, container =>
		{
			// The spot is invalid if any covered tile holds another placed building.
			if (container.HasPlacedBuilding && container.GetContainedBuilding() != Entity)
				valid = false;
		});
		return valid;
	}



	public override void PopulateViewComponents(GameObject go)
	{
		go.AddComponent<EntitySelectableView>();
	}
}
