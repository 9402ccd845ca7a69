/*
 * Shows a marker over a transform that is targeted, or can be targeted, in battle, picking the
 * prefab by tile size from configuration with a baked fallback. Create loads the prefab and calls
 * Target, after which Update keeps the marker at the target plus the offset. When the Animation
 * component stops, Update replays the loop clip or, once Hide has run and the out clip ended,
 * destroys the object; losing the target also destroys it.
 */
using Holoville.HOTween;

using UnityEngine;

using com.torvinex.wolf.config;

public class TargetedOverlay : MonoBehaviour
{
	enum EOverlayMode { Targeted, Targetable }

	Transform target;
	Vector3 offset;

	public bool Hiding 
	{ 
		get; 
		private set; 
	}

	public SpriteRenderer TargetSprite;
	public AnimationClip LoopClip;
	public AnimationClip OutClip;

	public void Target(Transform target, Vector3 offset)
	{
		this.target = target;
		this.offset = offset;

		// Position is set at once so the marker does not sit at the load position until the next
		// Update.
		transform.position = target.position + offset;
	}

	void Update()
	{
        // A stopped animation means either the out clip ended while hiding or a clip finished and
        // the loop clip should start again.
        if (GetComponent<Animation>() && !GetComponent<Animation>().isPlaying)
        {
            if (Hiding)
            {
                Destroy(gameObject);
                return;
            }
            else if (LoopClip)
            {
                GetComponent<Animation>().Play(LoopClip.name);
            }
        }

		if (target)
		{
			transform.position = target.position + offset;
		}
		else
		{
			Destroy(gameObject);
		}
	}

	public void Hide()
	{
		if (!Hiding)
		{
			Hiding = true;
			// Play out animation and then destroy so other targets become available
			if (OutClip && GetComponent<Animation>())
			{
                GetComponent<Animation>().Play(OutClip.name);
            }
			else
			{
				Destroy(gameObject);
			}
		}
	}

	public static TargetedOverlay CreateForTargeted(Transform target, Vector3 offset, int tileSize, bool isTroop)
	{
		return Create(target, offset, tileSize, isTroop, EOverlayMode.Targeted);
	}

	public static TargetedOverlay CreateForTargetable(Transform target, Vector3 offset, int tileSize, bool isTroop)
	{
		return Create(target, offset, tileSize, isTroop, EOverlayMode.Targetable);
	}

	static TargetedOverlay Create(Transform target, Vector3 offset, int tileSize, bool isTroop, EOverlayMode overlayMode)
	{
		UnityAsset[] assets = null;
		UnityAsset[] fallbackAssets = null;

		switch (overlayMode)
		{
		case EOverlayMode.Targeted:
			// For non-troop targets the main and fallback lists are both the baked ones; only
			// troop overlays read the shared config first.
			assets = isTroop ? Config.Shared.battleConfig.troopTargetedOverlays : Config.SharedBaked.battleConfig.targetedOverlays;
			fallbackAssets = isTroop ? Config.SharedBaked.battleConfig.troopTargetedOverlays : Config.SharedBaked.battleConfig.targetedOverlays;
			break;
		case EOverlayMode.Targetable:
			assets = isTroop ? Config.Shared.battleConfig.troopTargetableOverlays : Config.SharedBaked.battleConfig.targetableOverlays;
			fallbackAssets = isTroop? Config.SharedBaked.battleConfig.troopTargetableOverlays : Config.SharedBaked.battleConfig.targetableOverlays;
			break;
		}
		
		TargetedOverlay overlay = null;
		
		if (assets != null && fallbackAssets != null)
		{
			// Tile size maps to an array index by subtracting one, so a target 3 tiles wide uses
			// index 2.
			UnityAsset asset = AppUtils.GetFromMainOrFallback(assets, fallbackAssets, tileSize - 1 /* 3x3 = index 2 */ );
			if (asset != null)
			{
				overlay = ResourceLoader.Instance.LoadInto<TargetedOverlay>(null, asset, Vector3.zero);
				if (overlay != null)
				{
					overlay.Target(target, offset);
				}
			}
		}
		
		return overlay;
	}
}
