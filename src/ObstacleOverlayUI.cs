/*
 * Creates an overlay that follows an obstacle tile entity, relying on WorldTrackingUI for its
 * behaviour. Create loads the prefab from the shared baked UI config and needs both the asset and
 * a current WorldView, returning null when either is missing. When adding the prefab yields no
 * component, it logs an error and returns null.
 */
using System;
using UnityEngine;
using com.torvinex.wolf.config;
public class ObstacleOverlayUI : WorldTrackingUI
{
    public static ObstacleOverlayUI Create(TileEntity entity)
    {
        UnityEngine.Object SourceCast = ResourceLoader.Instance.Load(Config.SharedBaked.uiConfig.obstacleOverlay);

        if (SourceCast && WorldView.Current)
        {
            ObstacleOverlayUI ui = WorldView.Current.AddOverlayUiPrefab<ObstacleOverlayUI>(SourceCast);
            if (ui != null)
            {
                ui.Track(entity);
            }
            else
            {
                Logger.Error(ErrorCodes.ResourceMissing, "No ObstacleOverlay.");
            }
            return ui;
        }
        return null;
    }
}
