/*
 * Shows the portrait of the troop or the image of the boost being placed, kept over a world point
 * and dimmed while the placement is invalid. A caller sets the image with SetTroop or SetBoost and
 * feeds positions through UpdatePosition. It removes the overlay with Cancelled, which is
 * immediate, or Deployed, which waits 0.75 seconds. LateUpdate projects the stored world point
 * into UI space every frame.
 */
using System;
using UnityEngine;
using Fabric;
using com.torvinex.wolf.config;
public class DeployOverlayUI : MonoBehaviour
{
    public UIScalingSprite Sprite;
    Vector3 worldPosition;

    /// <summary>
    /// Uses the identity's portrait when there is one, otherwise the upgrade path's portrait. It
    /// does nothing when Sprite or the template is null or the template has no upgrade path.
    /// </summary>
    public void SetTroop(TroopTemplate troopTemplate)
    {
        if (Sprite != null && troopTemplate != null)
        {
            Sprite.Mode = UIScalingSprite.ScalingMode.ScaleToFit;
            Sprite.type = UIBasicSprite.Type.Simple;

            if (troopTemplate.troopUpgradePath != null && troopTemplate.troopUpgradePath.troopIdentity != null)
            {
                ResourceLoader.Instance.LoadInto(Sprite, troopTemplate.troopUpgradePath.troopIdentity.portraitSprite);
            }
            else if (troopTemplate.troopUpgradePath != null)
            {
                ResourceLoader.Instance.LoadInto(Sprite, troopTemplate.troopUpgradePath.portrait);
            }
        }
    }

    /// <summary>
    /// Boost images are drawn sliced, with scaling to fit turned off.
    /// </summary>
    public void SetBoost(BattleBoost boost)
    {
        if (Sprite)
        {
            Sprite.Mode = UIScalingSprite.ScalingMode.Disabled;
            Sprite.type = UIBasicSprite.Type.Sliced;
            ResourceLoader.Instance.LoadInto(Sprite, boost.uiImage);
        }
    }

    public void UpdatePosition(Vector3 pos, bool valid)
    {
        worldPosition = pos;
        var panel = GetComponent<UIPanel>();
        if (panel)
        {
            // An invalid placement shows the panel at a third of its opacity.
            panel.alpha = valid ? 1.0f : 0.33f;
        }
    }

    public void Cancelled()
    {
        Destroy(gameObject);
    }

    public void Deployed()
    {
        Destroy(gameObject, 0.75f);
    }

    void LateUpdate()
    {
        transform.position = TileViewUtils.UIPositionFromWorldView(TileViewUtils.ModelToView(worldPosition), transform);
    }
}
