/*
 * Shows the battle's mana as a row of slot objects, a number label and indicators for troop
 * techniques. Populate hooks the bar to a tile world's mana events, deployments and removals.
 * Every mana change goes through SetManaPoints, which records the value, updates the label and
 * indicator affordability, and asks for a redraw. SetManaUsage marks slots as previewed for
 * spending. The redraw is deferred: requests only set a flag, and LateUpdate redraws at most once
 * per frame. Technique indicators are rebuilt from the tracked troops, grouped by mana cost and
 * placed over the slot for that cost.
 */
using UnityEngine;
using System.Collections.Generic;
using com.torvinex.wolf.config;

public class BattleManaBar : MonoBehaviour {
    const int BarHeightOffset = 15; 

    public GameObject ManaSlotHolder;
    public GameObject ManaUsageHolder;
    public ManaBarTechniqueIndicator TechniqueIndicatorPrefab;
    public UILabel ManaPointsAmount;
    /// <summary>
    /// Holds the previewed spend until the next redraw uses it and resets it to 0.
    /// </summary>
    private int manaUsage; 
    /// <summary>
    /// Holds the last mana value shown. Update compares the state's mana against it, so drops are
    /// applied directly, while increases arrive through HandleManaPointsAdded.
    /// </summary>
    private int lastManaPoints = int.MaxValue;
    private int maxManaPointsBarAmount;
    private List<GameObject> manaSlots = new List<GameObject>();
    private List<GameObject> manaUsageSlots = new List<GameObject>();
    /// <summary>
    /// RequestRefresh sets this flag and TryRefreshManaBar clears it, so several changes in one
    /// frame cause a single redraw.
    /// </summary>
    private bool refreshPending;

    /// <summary>
    /// Holds one indicator per distinct mana cost, shared by every tracked troop whose technique
    /// has that cost.
    /// </summary>
    private class TechniqueIndicatorState
    {
        public HashSet<TileEntity> Troops;
        public ManaBarTechniqueIndicator TechniqueIndicator;
        public int Cost;
    }
    private Dictionary<int, TechniqueIndicatorState> techniqueIndicatorByCost = new Dictionary<int, TechniqueIndicatorState>();
    /// <summary>
    /// Holds the troops with techniques deployed during the Started stage. Indicators are always
    /// rebuilt from this set.
    /// </summary>
    private HashSet<TileEntity> troops = new HashSet<TileEntity>();

    private TileWorld World;
    private WorldAttackerState attackerState;
    public GameObject Tooltip;
    public UILabel TooltipTitle;
    public UILabel TooltipText;
    [SerializeField] private ChangeEmphasisLabel EmphasisHandler;
    [SerializeField] GameObject VFX;
    private VFXResetter VFXResetter ;

    private bool showMana = true;
    public bool WinFromCastleDestroy = true;

    void Awake()
    {
        if (Tooltip)
            Tooltip.SetActive(false);

        if (TooltipText)
            TooltipText.text = Lang.Tran("ManaPointsDesc", "Mana points can be used to perform special abilities in battle");
        if (TooltipTitle)
            TooltipTitle.text = Lang.Tran("ManaPointsTitle", "Mana Points");

        // Slots are taken from the holder's children in order, so child i is slot i. Usage slots
        // are collected only when the two holders have the same number of children; otherwise the
        // preview row stays empty and is never drawn.
        if (ManaSlotHolder != null) {
            for (int i = 0; i < ManaSlotHolder.transform.childCount; i++) {
                manaSlots.Add(ManaSlotHolder.transform.GetChild(i).gameObject);
            }
            if (ManaUsageHolder != null && ManaUsageHolder.transform.childCount == ManaSlotHolder.transform.childCount) {
                for (int i = 0; i < ManaUsageHolder.transform.childCount; i++) {
                    manaUsageSlots.Add(ManaUsageHolder.transform.GetChild(i).gameObject);
                }
            }
        }
        // Clearing usage also requests the first redraw.
        SetManaUsage(0);
            if (VFX != null)
        {
            VFXResetter = VFX.GetComponentInChildren<VFXResetter>();
        }
    }
    
    /// <summary>
    /// Detaches from the previous state's ManaAdded before switching, so calling Populate again
    /// does not add that handler twice.
    /// </summary>
    public void Populate(TileWorld world) {
        if (attackerState != null) {
            attackerState.ManaAdded -= HandleManaPointsAdded;
        }
        
        World = world;
        World.Triggers.EntityDeployed += HandleEntityAdded;
        World.Entities.Removed += HandleEntityRemoved;
        
        attackerState = world.AttackerState;
        attackerState.ManaAdded += HandleManaPointsAdded;
        
        HarvestManaOverlay.Preload();

        // The current mana is shown at once rather than waiting for the next change.
        SetManaPoints(attackerState.Mana);
    }

    void Update() {
        if (World == null) {
            return;
        }

        // Only drops are picked up here. Gains go through HandleManaPointsAdded, which may delay
        // them behind the harvest overlay.
        int newValue = attackerState.Mana;
        // Lower before increasing.
        if (lastManaPoints > newValue)
            SetManaPoints(newValue);
        
        //workaround for VFX not deactivating
        if (VFX != null && VFX.gameObject.activeSelf
            && VFXResetter != null  && !VFXResetter.isPlaying())
        {
            // SetManaPoints activates the VFX on every change, and here it is turned off once its
            // resetter reports that it has stopped playing.
            VFX.gameObject.SetActive(false);
        }
    }

    private void LateUpdate()
    {
        TryRefreshManaBar();
    }

    /// <summary>
    /// Looks up the id among the world's offensive troops. Shuttles and troops without a technique
    /// are ignored.
    /// </summary>
    void HandleEntityAdded(string id) {
        TileEntity newEntity = World.GetOffensiveTroopById(id);
        // Add listener on new troop if it has a technique.
        if (newEntity != null && newEntity.ShuttleTemplate == null && newEntity.Technique != null) {
            // Only track troops deployed during the battle, not while restoring.
            if (!troops.Contains(newEntity) && World.BattleDirector.Stage == BattleDirectorStage.Started) {
                troops.Add(newEntity);
                // With this subscription, each use of the technique rebuilds the indicators and
                // clears the preview.
                newEntity.Technique.OnStartTechnique += TechniqueUsed;
                RefreshTechniqueIndicators();
            }
        }
    }

    /// <summary>
    /// Only tracked troops trigger a rebuild. Other removals change nothing.
    /// </summary>
    private void HandleEntityRemoved(TileEntity entity)
    {
        if (troops.Contains(entity))
        {
            troops.Remove(entity);
            RefreshTechniqueIndicators();
        }
    }

    void TechniqueUsed() {
        // Refresh since only flipbook index will change.
        RefreshTechniqueIndicators();
        // Update mana usage since a technique is no longer preview-highlighted.
        SetManaUsage(0);
    }

    /// <summary>
    /// Stores the amount as the previewed spend and requests a redraw. The next LateUpdate uses it
    /// and resets it to 0. A warning is logged if a non-zero preview was still pending.
    /// </summary>
    public void SetManaUsage(int amount) {
        if (manaUsage > 0) {
            Logger.Warn("Tried to change mana used before the last instance was cleared by LateUpdate");
        }
        manaUsage = amount;
        RequestRefresh();
    }

    /// <summary>
    /// Destroys every indicator and rebuilds them. A troop counts only if its cost is above 0,
    /// below the slot count and its technique has uses left. For example, with 10 slots, costs 1 to
    /// 9 qualify and cost 3 sits over slot index 2.
    /// </summary>
    void RefreshTechniqueIndicators() {
        // No need to update indicators having no technique prefab.
        if (TechniqueIndicatorPrefab == null) {
            return;
        }
        
        // Remove all indicator GameObjects and rebuild them from the tracked troops.
        foreach (TechniqueIndicatorState indicatorState in techniqueIndicatorByCost.Values) {
            GameObject.Destroy(indicatorState.TechniqueIndicator.gameObject);
        }
        techniqueIndicatorByCost.Clear();
        foreach (TileEntity troop in troops) {
            int cost = troop.Technique.GetManaCost();
            if (cost < manaSlots.Count && cost > 0 && troop.Technique.HasUsesRemaining()) {
                TechniqueIndicatorState existingIndicatorState;
                if (!techniqueIndicatorByCost.TryGetValue(cost, out existingIndicatorState))
                {
                    // Don't use cost slot object as parent since that would allow it to have fallen down on the ground.
                    GameObject costSlot = manaSlots[cost - 1];
                    // The indicator is parented to the bar itself, with its rotation reset and its
                    // world position copied from the slot.
                    ManaBarTechniqueIndicator techniqueIndicator = NGUITools.AddChild(gameObject, TechniqueIndicatorPrefab.gameObject).GetComponent<ManaBarTechniqueIndicator>();
                    techniqueIndicator.transform.rotation = Quaternion.identity;
                    techniqueIndicator.transform.position = costSlot.transform.position;
                    existingIndicatorState = new TechniqueIndicatorState
                    {
                        Troops = new HashSet<TileEntity>(),
                        Cost = cost,
                        TechniqueIndicator = techniqueIndicator,
                    };
                    techniqueIndicatorByCost.Add(cost, existingIndicatorState);
                }

                // Also avoid adding the same troop twice by accident.
                if (!existingIndicatorState.Troops.Contains(troop)) {
                    existingIndicatorState.Troops.Add(troop);
                    existingIndicatorState.TechniqueIndicator.AddTechnique(EntityConfigUtils.GetTechnique(troop.TemplateAsTroop));
                    // Affordability uses the last mana value shown, so a rebuild matches the
                    // current display.
                    existingIndicatorState.TechniqueIndicator.SetAffordableState(lastManaPoints >= cost);
                }
            }
        }
    }

    /// <summary>
    /// When there is a giver, a castle giver with WinFromCastleDestroy set turns the overlay off
    /// for the rest of the battle. While showMana is true, an overlay is created for the giver and
    /// the count is not updated here. With no giver, or with the overlay off, the count updates at
    /// once.
    /// </summary>
    void HandleManaPointsAdded(int ManaPoints, TileEntity giver) {
        if (giver != null) {
            if (WinFromCastleDestroy && EntityConfigUtils.GetBuildingType(giver.TemplateAsBuilding) == BuildingType.Castle) {
                showMana = false;
            }
            
            if (showMana) {
                HarvestManaOverlay.Create(giver, ManaPoints, this);
                return;
            }
        }
        AddManaPoints(ManaPoints);
    }

    /// <summary>
    /// Refreshes the display to the state's current mana total.
    /// </summary>
    public void AddManaPoints(int amount) {
        SetManaPoints(attackerState.Mana);
    }

    void SetManaPoints(int ManaPoints) {
        lastManaPoints = ManaPoints;
        if (EmphasisHandler != null)
        {
            EmphasisHandler.SetValue(ManaPoints);
        }
        else if (ManaPointsAmount != null)
        {
            ManaPointsAmount.text = ManaPoints.ToString();
        }

        GameObjectUtils.SetActiveIfExists(VFX, true);
        
        RequestRefresh();
        // An indicator is affordable when the mana is at least its cost key; with 4 mana, costs 1
        // to 4 are affordable.
        foreach (KeyValuePair<int, TechniqueIndicatorState> indicatorState in techniqueIndicatorByCost) {
            indicatorState.Value.TechniqueIndicator.SetAffordableState(ManaPoints >= indicatorState.Key);
        }
    }

    /// <summary>
    /// Does the deferred redraw. Slots are walked from the top, and the top available slots become
    /// usage slots while preview remains. Example: with 10 slots, 6 mana and a usage of 2, slots 9
    /// to 6 are off, 5 and 4 show usage, and 3 to 0 are full. With 12 mana and a usage of 3, the
    /// overflow of 2 lowers the preview to 1, so only slot 9 shows usage.
    /// </summary>
    void TryRefreshManaBar() {
        if (!refreshPending) {
            return;
        }
        refreshPending = false;
        if (manaSlots.Count == 0)
            return;
        int slotsEmptyWithPreview = manaUsage;
        manaUsage = 0;
        
        // Certain abilities (fireball) can give more mana than what the bar can contain.
        // In this case the mana bar will be empty. Any preview of what should be used from the bar should be reduced
        // by the same amount.
        if (lastManaPoints > manaSlots.Count)
        {
            // Use Max to avoid subtracting beyond 0.
            slotsEmptyWithPreview = Mathf.Max(slotsEmptyWithPreview - (lastManaPoints - manaSlots.Count), 0);
        }
        for (int i = manaSlots.Count - 1; i >= 0; i--) {

            // Mark available slots from the top as previewed for usage while preview mana remains.
            bool isSlotAvailable = (i < lastManaPoints);
            bool isSlotUnavailableWithPreview = (isSlotAvailable && slotsEmptyWithPreview > 0);
            manaSlots[i].SetActive(isSlotAvailable && !isSlotUnavailableWithPreview);
            if (manaUsageSlots.Count == manaSlots.Count)
            {
                manaUsageSlots[i].SetActive(isSlotUnavailableWithPreview);
            }

            // Only available slots use up preview, so empty top slots never count against it.
            if (isSlotAvailable) slotsEmptyWithPreview--;
        }
    }

    void RequestRefresh() {
        refreshPending = true;
    }
    
    /// <summary>
    /// NGUI calls OnPress on press and release, so the tooltip is shown only while the bar is held.
    /// </summary>
    void OnPress(bool isPressed)
    {
        if (Tooltip)
            Tooltip.SetActive(isPressed);
    }
}
