using UnityEngine;

using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

/// <summary>
/// Outpost overlay that warns when the outpost has no guard troop or its guard is being upgraded.
/// </summary>
public class TroopOutpostOverlay : CanvasBuildingOverlayUI 
{
	[SerializeField]
	private GameObject display;

	[SerializeField]
	private UILabel label;
	
	private TroopAssignableBuilding building;

	// Sometimes we want to keep updating even after we hide the display, this will turn off when we are good
	private bool keepUpdating;

    /// <summary>
    /// Last label shown: -1 none, 0 unguarded, 1 upgrading. Stops the label being retranslated
    /// every refresh.
    /// </summary>
    private int lastState = -1;
	private TroopTemplate lastTroop = null; //< we use this so we only updateDisplay when we need to

	// Use this for initialization
	void Awake () 
	{
		// building is still null during Awake, so this first call only hides the display and sets
		// keepUpdating.
		UpdateDisplay ();

        // register for upgrade event
        if (Session.HasProfile)
        {
            // Upgrade start or finish changes the label without a troop change, so those events
            // also refresh.
            Session.Instance.Profile.Troops.UpgradeStarted += TroopUpgradeChanged;
            Session.Instance.Profile.Troops.UpgradeFinished += TroopUpgradeChanged;
        }
	}

    // Update is called once per frame
    void Update()
    {
        if (building != null)
        {
            // Refreshes only when the assigned troop reference changes or a retry is pending.
            if (building.GetAssignedTroop() != lastTroop || keepUpdating)
            {
                keepUpdating = false;
                lastTroop = building.GetAssignedTroop();
                UpdateDisplay();
            }
        }
    }

    private void TroopUpgradeChanged(int arg1, TroopLevelTO arg2)
    {
        UpdateDisplay();
    }

    private void OnDestroy()
    {
        // unregister for upgrade event
        if (Session.HasProfile)
        {
            Session.Instance.Profile.Troops.UpgradeStarted -= TroopUpgradeChanged;
            Session.Instance.Profile.Troops.UpgradeFinished -= TroopUpgradeChanged;
        }
    }

    /// <summary>
    /// Update the display and the label, only run when troop changes
    /// </summary>
    protected void UpdateDisplay()
    {
        // Unity's null check: upgrade events can reach an overlay that was already destroyed.
        if (this == null)
        {
            return;
        }

        if (building == null || building.Building == null || building.Building.WorkInProgress || building.Building.BeingBuilt)
        {
			GameObjectUtils.SetActiveIfExists(display, false);
            keepUpdating = true;
        }
        else 
        {
            TroopTemplate troop = building.GetAssignedTroop();

            //No troop? Berzerk!
            if(troop == null || troop.troopUpgradePath == null)
            {
                GameObjectUtils.SetActiveIfExists(display, true);

                if(label != null && lastState != 0)
                {
                    label.text = Lang.Tran("outpost-overlay-no-troop","Unguarded!"); //"no guard" would be a little more accurate since this happens if someone sells a guard troop from hq
                    lastState = 0;
                }
            }
            else if (Session.HasProfile && Session.Instance.Profile.Troops != null)
            {
                TroopLevelTO templevel = Session.Instance.Profile.Troops.GetTroopLevelByUpgradePathId(troop.troopUpgradePath.id);

                //If the troop is upgrading it is busy at the workshop
                if (templevel != null && templevel.upgradeStageStartTime != 0)
                {
                    GameObjectUtils.SetActiveIfExists(display, true);

                    if(label != null && lastState != 1)
                    {
                        lastState = 1;
                        label.text = Lang.Tran("outpost-overlay-troop-upgrading", "Guard Is Busy at Workshop!");
                    }
                }
                else
                {
			        // Turn off display
			        GameObjectUtils.SetActiveIfExists(display, false);
                }
            }
            else
            {
                GameObjectUtils.SetActiveIfExists(display, false);
            }
        }
    }
	
    public static TroopOutpostOverlay Create(TileEntity entity)
	{
		Object prefab = ResourceLoader.Instance.Load(Config.UIConfig.troopOutpostOverlayUI);
		if (prefab)
		{
			TroopOutpostOverlay obj = WorldView.Current.AddOverlayUiPrefab<TroopOutpostOverlay>(prefab);
			if (obj != null)
			{
				// Track the thing
				obj.Track(entity);
                // Set after Track, so Awake has already run without a building.
                obj.building = entity.FindComponent<TroopAssignableBuilding>();
			}
			else
			{
				Logger.Error(ErrorCodes.ResourceMissing, "No TroopOutpostOverlay");
			}
			return obj;
		}
		
		return null;
	}
}
