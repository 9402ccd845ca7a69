/*
 * One troop slot of a shuttle on the troop selection screen. Setup binds the slot to a shuttle and
 * an index and creates the info overlay once. It shows the slot's normal states, or hides them
 * when the index is past the shuttle's slot count. SetTroop and SetTroop3DContainer both update
 * the 3D troop and the overlay, and SetTroop goes through UpdateTroopStatus, which resets the
 * visual states and sets the clamps and effects. Update keeps the slot positioned over its 3D
 * troop and refreshes it once a troop that was on return time becomes usable.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

public class ShuttleTroopSlot : BaseTroopSlot
{
    [SerializeField] GameObject empty;
    [SerializeField] GameObject hover;
    [SerializeField] GameObject troopPresent;
    [SerializeField] GameObject allTroopsPresent;
    [SerializeField] GameObject disabled;
    [SerializeField] GameObject containsTroop;
    [SerializeField] TroopSelectorVfxSwitcher vfxSwitcher;
    private List<ShuttleTroopSlot> allSlots;

    public Action<ShuttleTroopSlot> ShuttleTroopChanged;
    private Troop3DContainer troop3DContainer;

    [SerializeField]
    private BattleSelectedTroopOverlay infoOverlayPrefab;
    private BattleSelectedTroopOverlay infoOverlay;

    private int index;

    private TroopShuttle shuttle;

    /// <summary>
    /// Starts true and is recomputed from the return-time rules when a troop is set or a container
    /// is attached.
    /// </summary>
    private bool isAvailable = true;

	void Start()
	{
	}

    public void Setup(TroopShuttle shuttle, int slotIndex)
    {
        this.shuttle = shuttle;

		this.index = slotIndex;

        // The overlay is created only once per slot, and later Setup calls reuse it.
        if(infoOverlay == null && infoOverlayPrefab != null)
        {
            this.infoOverlay = ResourceLoader.Instantiate(infoOverlayPrefab) as BattleSelectedTroopOverlay;
    		if(this.infoOverlay != null)
    		{
                if(this.troop3DContainer != null)
                    this.infoOverlay.Track(this.troop3DContainer); // Make sure to track the selected troop
                if(shuttle != null)
    			    this.infoOverlay.Setup(null, slotIndex, shuttle.GetNumberSlots());
    		}
        }
        
        // A slot with no shuttle turns off its own Update and shows the disabled object.
        enabled = shuttle != null;
        
        GameObjectUtils.SetActiveIfExists(disabled, !enabled);

		// Example: for a shuttle with 3 slots, slotIndex 3 goes to DisableStates.
		if(shuttle != null && slotIndex < shuttle.GetNumberSlots())
        {
            DoSetup();
        }
        else
        {
            DisableStates();
        }
    }

    public void SetupFX()
    {
        // Each call adds another handler, so a second call would play the warp sound twice for
        // each change.
        TroopChanged += TriggerTroopFX;
    }

    public void SetTroop3DContainer(Troop3DContainer troop3DContainer)
    {
        this.troop3DContainer = troop3DContainer;
        if (troop3DContainer)
        {
            isAvailable = IsTroopAvailable();
            // The troop is shown greyed when it is not available.
            troop3DContainer.Setup(TroopTemplate, !isAvailable, true);

		// Only reached with a container; a null one leaves the overlay tracking as it was.
		troop3DContainer.TapIntercept = OnShuttleTroopChanged;

		// A switcher found on the container replaces the serialized one.
		TroopSelectorVfxSwitcher switcher = troop3DContainer.GetComponent<TroopSelectorVfxSwitcher>();
		if (switcher)
		{
			vfxSwitcher = switcher;
			SetupVfxSwitcher();
		}
        }

        if(this.infoOverlay != null && troop3DContainer)
            this.infoOverlay.Track(troop3DContainer);
    }
    void Update()
    {
        if (troop3DContainer && DialogBackgroundSceneView<TroopSelectView>.Instance)
        {
            Camera camera = DialogBackgroundSceneView<TroopSelectView>.Instance.GetCamera();
            // Projects the 3D troop through the scene camera into viewport coordinates, then back
            // into the UI camera's world space, so the slot follows the troop on screen.
            Vector3 cameraUV = camera.WorldToViewportPoint(troop3DContainer.transform.position);
            Vector3 uiPos = RootUI.Instance.Camera.cachedCamera.ViewportToWorldPoint(cameraUV);
            if (uiPos != transform.position)
                transform.position = uiPos;

            // Only a change from unavailable to available is caught here; isAvailable becomes
            // false only in UpdateTroopStatus or SetTroop3DContainer.
            if(!isAvailable && IsTroopAvailable() )
            {
                isAvailable  = IsTroopAvailable();
                UpdateTroopStatus();
            }
        }
    }

    private void DoSetup()
    {
        if (clampsController)
        {
            clampsController.SetClamps(false, false);
        }

        UpdateTroopStatus();
    }

    public bool HasTroop()
    {
        return TroopTemplate != null;
    }

    private void DisableStates()
    {
        if (clampsController)
        {
            clampsController.SetClamps(true, false);
        }

        // hover not show
        SetHovering(null);

        // all troops empty box not show
        GameObjectUtils.SetActiveIfExists(empty, false);

        // spot has troop not show
        GameObjectUtils.SetActiveIfExists(troopPresent, false);

        // drop but there's no space to drop anymore
        GameObjectUtils.SetActiveIfExists(allTroopsPresent, false);
    }

    public override void SetTroop(TroopTemplate troop, bool manual = false)
    {
        base.SetTroop(troop, manual);

        UpdateTroopStatus();
    }

	private void SetupVfxSwitcher()
	{
		if (vfxSwitcher)
		{
			vfxSwitcher.Setup(TroopTemplate);
		}
	}

	private void TriggerTroopFX()
	{
        Sound.PostEvent(TroopUtils.WARP_SFX, null, false);
    }

	private void UpdateTroopStatus()
	{
		bool hasTroop = HasTroop();

		// Hides every state and clears hover first, so only the state chosen below stays visible.
		DisableStates();

		if (clampsController)
		{
			clampsController.SetClamps(hasTroop, true);
		}

		SetupVfxSwitcher();

		if (hasTroop)
		{
            isAvailable = IsTroopAvailable();
			GameObjectUtils.SetActiveIfExists(troopPresent, true);
		}
		else
		{
			//spot is empty, show the add a character handle
			GameObjectUtils.SetActiveIfExists(empty, true);
		}

        if(troop3DContainer)
        {
            troop3DContainer.Setup(TroopTemplate, !isAvailable, true, false, false, true);
        }

        if(this.infoOverlay != null)
        {
            // Reads the shuttle's slot count, so a shuttle must have been given through Setup
            // before a troop is set.
            this.infoOverlay.Setup(TroopTemplate, index, shuttle.GetNumberSlots());
        }
	}

    private bool IsTroopAvailable()
    {
        // A troop is usable when there is none, when return time is off, or when its upgrade path
        // can be used again.
        return TroopTemplate == null || !TroopReturnTimeUtil.IsReturnTimeEnabled() ||  TroopReturnTimeUtil.CanTroopBeUsed(TroopTemplate.troopUpgradePath);
    }

    public override void SetHovering( TroopTemplate troopTemplate )
    {
        // CanAccept here always returns true, so hover appears for any non-null template and fades
        // for null.
        if (!CanAccept(troopTemplate))
        {
            troopTemplate = null;
        }

        if (hover)
        {
            // Fades hover over 0.5 seconds to fully visible or fully hidden.
            TweenAlpha.Begin(hover, 0.5f, troopTemplate == null ? 0 : 1);
        }
    }

    public void CancelSelecton()
    {
        // Clearing the slot counts as a manual change.
        SetTroop(null, true);
    }

    public override bool CanAccept(TroopTemplate troop)
    {
        return true;
    }

    private void OnShuttleTroopChanged()
    {
        // Raised when the 3D troop is tapped, through the TapIntercept set in SetTroop3DContainer.
        if(ShuttleTroopChanged != null)
            ShuttleTroopChanged(this);
    }
}
