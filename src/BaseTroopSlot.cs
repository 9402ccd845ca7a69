/*
 * Abstract drop target that holds at most one troop template; subclasses decide what it accepts
 * and how hovering looks. A drop goes through CanAccept and then SetTroop, which updates the
 * portrait and raises TroopChanged only when the template actually differs.
 */
using com.torvinex.wolf.config;
using System;
using UnityEngine;

public abstract class BaseTroopSlot : MonoBehaviour
{
	/// <summary>
	/// Only SetTroop changes this, since the setter is private.
	/// </summary>
	public TroopTemplate TroopTemplate { get; private set; }

	public event Action TroopChanged;
	public ClampsController clampsController;


	[SerializeField]
	private PortraitPanelSymbol troopPortrait;

	[SerializeField]
	private GameObject draggableTroopContainer;

	public abstract void SetHovering(TroopTemplate troopTemplate);

	public abstract bool CanAccept(TroopTemplate troop);

	/// <summary>
	/// Could be empty dropping or swapping
	/// </summary>
	/// <param name="incomingTroop"></param>
	/// <param name="instantly"></param>
	/// <returns>boolean value indicating whether we should accept the dropped troop</returns>
	public virtual bool TroopDropped(TroopTemplate incomingTroop, bool instantly)
	{
		// The return value reports acceptance even when the same troop is dropped again and
		// nothing changes.
		bool accepted = CanAccept(incomingTroop);

		if (accepted)
		{
			bool troopChanged = incomingTroop != TroopTemplate;

			if (troopChanged)
			{
				// manualDrop is the inverse of instantly; this base SetTroop does not read it, so
				// it matters only to overrides.
				SetTroop(incomingTroop, !instantly);
			}
		}

		return accepted;
	}

	public virtual void SetTroop(TroopTemplate troop, bool manualDrop = false)
	{
		if (troop != TroopTemplate)
		{
			TroopTemplate = troop;

			bool hasTroop = troop != null;

			// Setting null keeps the old portrait image but still raises TroopChanged.
			if (hasTroop && troopPortrait)
			{
				troopPortrait.SetTemplate(troop);
			}

			TriggerTroopChanged();
		}
	}

	private void TriggerTroopChanged()
	{
		if (TroopChanged != null)
		{
			TroopChanged();
		}
	}
}
