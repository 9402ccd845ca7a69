/*
 * Shows the charge state of a building that has an EntityBuildingCharges component. The icon
 * sprite and colour are picked by charge count whenever the component raises Changed. Every frame,
 * Update sets a fill sprite to the fraction of the current charge that remains and shows the time
 * left as text. The display is hidden while the building is doing other work. Pressing the overlay
 * selects the building in the editor.
 */
using com.torvinex.wolf.config;
using System;
using System.Linq;
using System.Collections.Generic;

using UnityEngine;

public class ChargeBuildingOverlay : CanvasBuildingOverlayUI
{
    [SerializeField]
    private GameObject display;
    [SerializeField]
    private UILabel timeLeftLbl;
    [SerializeField]
    private GameObject timeLeftContainer;
    [SerializeField]
    private UISprite fillSprite;
    [SerializeField]
    private UISprite iconSprite;
    [SerializeField]
    private List<string> iconSpriteNames;
    [SerializeField]
    private List<Color> chargeColors;

    /// <summary>
    /// Null until Start finds the component; Update and OnPressAction do nothing while it is null,
    /// and a missing component destroys the overlay.
    /// </summary>
    private EntityBuildingCharges charges;

    //-------------------------------------------------------------------------
    protected override void Start()
    {
        base.Start();

        if (TrackingEntity != null)
        {
            charges = TrackingEntity.FindComponent<EntityBuildingCharges>();

            if (charges == null)
            {
                Destroy(gameObject);
            }
            else
            {
                charges.Changed += HandleChargeChanged;
                // Called once directly so the icon and colour match the current count before any
                // Changed event fires.
                HandleChargeChanged();
            }
        }
    }

    //-------------------------------------------------------------------------
    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (charges != null)
        {
            charges.Changed -= HandleChargeChanged;
        }
    }

    private void HandleChargeChanged()
    {

        // The charge count indexes the colour list, clamped to its range: with three colours, 0
        // charges gives chargeColors[0] and 5 gives chargeColors[2]; an empty or missing list
        // gives Color.clear.
        var iconColor = chargeColors != null && chargeColors.Count > 0 ?
            chargeColors[Mathf.Clamp(charges.Charges, 0, chargeColors.Count - 1)] :
            Color.clear;

        if (iconSprite != null)
        {
            // Sprite names use the same clamped index as the colours; with no names listed, the
            // current sprite is kept and only recoloured.
            if(iconSpriteNames != null && iconSpriteNames.Count > 0)
                iconSprite.spriteName = iconSpriteNames[Mathf.Clamp(charges.Charges, 0, iconSpriteNames.Count - 1)];
            
            iconSprite.color = iconColor;
        }

        if (fillSprite)
        {
            fillSprite.color = iconColor;
        }
    }

    protected void Update()
    {
        if (charges == null)
            return;

        // While the building is working, the display is hidden and the fill and label are left
        // unchanged.
        if (charges.Building.WorkInProgress)
        {
            GameObjectUtils.SetActiveIfExists(display, false);
            return;
        }

        GameObjectUtils.SetActiveIfExists(display, true);
        
        TimeSpan timeRemaining = charges.GetChargeTimeRemaining();
        BuildingCharge chargeSlot = charges.GetCurrentCharge();

        if (fillSprite)
        {
            // A missing charge or a non-positive duration sets the fill to 0 and avoids dividing
            // by zero.
            if (chargeSlot != null && chargeSlot.durationSeconds > 0)
            {
                // This is the fraction still remaining: 30 s left of a 120 s charge gives
                // fillAmount 0.25.
                fillSprite.fillAmount = (float)timeRemaining.TotalSeconds / chargeSlot.durationSeconds;
            }
            else
            {
                fillSprite.fillAmount = 0;
            }
        }

        // The time label and its container are shown only while there is a current charge slot.
        if (chargeSlot != null)
        {
            PopulateUtil.Populate(timeLeftLbl, DateUtils.CreateFriendlyTimeSpanString(timeRemaining, string.Empty, false));
            GameObjectUtils.SetActiveIfExists(timeLeftContainer, true);
        }
        else
        {
            PopulateUtil.Populate(timeLeftLbl, string.Empty);
            GameObjectUtils.SetActiveIfExists(timeLeftContainer, false);
        }
    }

    /// <summary>
    /// Only the press-down edge selects the building; release is ignored.
    /// </summary>
    protected override void OnPressAction(bool pressed)
    {
        if (pressed)
        {
            if (charges != null)
            {
                var editor = charges.World.Editor;
                if (editor != null)
                {
                    editor.Select(charges.Entity);
                }
            }
        }
    }

    //-------------------------------------------------------------------------
    public static ChargeBuildingOverlay Create(TileEntity entity)
    {
        // Returns null if the prefab fails to load; if the prefab lacks this component, it logs an
        // error and returns the null result.
        var uiGo = ResourceLoader.Instance.Load(Config.UIConfig.chargeBuildingOverlayUI);

        if (uiGo)
        {
            var ui = WorldView.Current.AddOverlayUiPrefab<ChargeBuildingOverlay>(uiGo);
            if (ui != null)
            {
                ui.Track(entity);
            }
            else
            {
                Logger.Error(ErrorCodes.ResourceMissing, "Not ChargeBuildingOverlay.");
            }
            return ui;
        }
        return null;
    }
}
