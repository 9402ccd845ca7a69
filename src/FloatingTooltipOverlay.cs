/*
 * Shows a text label that follows a world transform plus Offset and removes itself once that
 * transform is gone. Show picks the UIConfig asset, falling back to the shared baked config when
 * that is null, and adds the prefab to the current world view's overlay layer. It then calls Set
 * with the target and the text.
 */
using System;
using UnityEngine;
using com.torvinex.wolf.config;
public class FloatingTooltipOverlay : MonoBehaviour
{
    [SerializeField]
    UILabel label;
    public Vector3 Offset;

    Transform trackTransform;

    private void Set(Transform worldTransform, string text)
    {
        trackTransform = worldTransform;
        if (label)
        {
            label.text = text;
        }
    }


    void LateUpdate()
    {
        if (trackTransform)
        {
            // Offset is added in world space before the point is projected to the UI.
            transform.position = TileViewUtils.UIPositionFromWorldView(trackTransform.position + Offset, transform);
        }
        else
        {
            // The tracked transform was destroyed.
            Destroy(gameObject);
        }
    }

    public static FloatingTooltipOverlay Show(Transform worldTransform, string text)
    {
        UnityAsset floatingText = ((Config.UIConfig.floatingTooltipOverlay == null)
          ? Config.SharedBaked.uiConfig.floatingTooltipOverlay
          : Config.UIConfig.floatingTooltipOverlay);
        UnityEngine.Object UISourceCast = ResourceLoader.Instance.Load(floatingText);

        if (UISourceCast != null)
        {
            var floatingTooltip = WorldView.Current.AddOverlayUiPrefab<FloatingTooltipOverlay>(UISourceCast);
            floatingTooltip.Set(worldTransform, text);
            return floatingTooltip;
        }
        // Null when the asset does not load.
        return null;
    }
}
