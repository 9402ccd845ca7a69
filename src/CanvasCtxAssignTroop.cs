/*
 * Shows the troop assigned to the entity's TroopAssignableBuilding and lets the player pick
 * another. Update polls the assignment each frame and redraws only when it changes, and
 * ChangeClicked opens a selector whose choice is enqueued as an assignment command.
 */
using com.torvinex.wolf.config;
using UnityEngine;
using comms;

public class CanvasCtxAssignTroop : CanvasContextBase
{
	[SerializeField]
	private PortraitPanelSymbol portrait;
	[SerializeField]
	private GameObject troopAssigned;
	[SerializeField]
	private GameObject noTroopAssigned;

	private TroopTemplate lastTroop;
	private TroopAssignableBuilding building;

	public override void Populate(TileEntity entity)
	{
		base.Populate(entity);

		building = entity.FindComponent<TroopAssignableBuilding>();
		// Called directly so the view updates right away instead of waiting a frame.
		Update();
	}

	void Start()
	{
		// Applies the last known troop, so a null troop shows the no-troop state from the start.
		SetTroop(lastTroop);
	}

	void Update()
	{
		if(building != null && Session.Exists)
		{
			var troop = building.GetAssignedTroop();
			if(troop != lastTroop)
			{
				lastTroop = troop;
				SetTroop(troop);
			}
		}
	}

	void SetTroop(TroopTemplate troop)
	{
		GameObjectUtils.SetActiveIfExists(troopAssigned, troop != null);
		GameObjectUtils.SetActiveIfExists(noTroopAssigned, troop == null);
		if(portrait)
		{
			portrait.SetTemplate(troop, false);
		}
	}

	void OnEnable()
	{

	}

	public void ChangeClicked()
	{
		TroopSelectorDialog.ShowForTroopOutpost((troop) =>
		{
			// Picking the troop already assigned sends no command.
			if(building != null && troop != null && troop != lastTroop)
			{
				AssignTroopToBuildingCommand.Enqueue(building, troop);
			}
		}, lastTroop, building);
	}
}
