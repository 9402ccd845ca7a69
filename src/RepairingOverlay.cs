/*
 * Shows a health bar over a damaged entity and removes it once health is full. Create takes the
 * prefab from UIConfig or, when that is null, from the shared baked config, and tracks the entity.
 * Update fills the bar with the health ratio and colours it against HighHealthThreshold.
 */
using Fabric;
using System;
using UnityEngine;
using com.torvinex.wolf.config;
public class RepairingOverlay : WorldTrackingUI
{
    [SerializeField]
    private UISprite barForeground;
    [SerializeField]
    private Color lowHealthColour;
    [SerializeField]
    private Color highHealthColour;
    [SerializeField]
    private float HighHealthThreshold;

    public static RepairingOverlay Create(TileEntity entity)
    {
        var overlay = Config.UIConfig.repairingOverlayUI ?? Config.SharedBaked.uiConfig.repairingOverlayUI;

        if (overlay == null)
        {
            return null;
        }

        UnityEngine.Object SourceCast = ResourceLoader.Instance.Load(overlay);
        
        if (SourceCast && WorldView.Current)
        {
            RepairingOverlay ui = WorldView.Current.AddOverlayUiPrefab<RepairingOverlay>(SourceCast);
            if (ui != null)
            {
                ui.Track(entity);
            }
            else
            {
                Logger.Error(ErrorCodes.ResourceMissing, "Not RepairingOverlay.");
            }
            return ui;
        }
        return null;
    }

    void Update()
    {
        if (TrackingEntity != null)
        {
            // A ratio within Epsilon of 1 counts as fully repaired.
            if (Mathf.Abs(TrackingEntity.Status.HealthRatio - 1.0f) < Mathf.Epsilon)
            {
                Destroy(gameObject);
            }
            else
            {
                // The comparison is strict: with a threshold of 0.5, a ratio of 0.6 shows the high
                // colour and a fill of 0.6, while exactly 0.5 shows the low colour.
                barForeground.color = TrackingEntity.Status.HealthRatio > HighHealthThreshold ? highHealthColour : lowHealthColour;
                barForeground.fillAmount = TrackingEntity.Status.HealthRatio;
            }
        }
    }
}
