/*
 * Builds and keeps a world-tracking label over a tile entity that announces available chests or
 * claimable crystals from the chest shop. Creation and enabling both run the same count check, so
 * the overlay is not made, and is destroyed on re-enable, when both counts are zero. The label
 * text is set in Start and again in each OnEnable from those two counts.
 */
using UnityEngine;
using System.Collections.Generic;
using com.torvinex.wolf.config;

public class SpaceBridgeOverlay : WorldCanvasOverlayUI
{
	[SerializeField] private UILabel overlayText;

	public static SpaceBridgeOverlay Create(TileEntity entity)
    {
        if (CanShowUI())
        {
		    // Returns null when the count check fails or the prefab cannot be loaded; if the
		    // prefab loads but yields no component, the error is logged and null is returned.
		    Object prefab = ResourceLoader.Instance.Load(Config.UIConfig.spaceBridgeOverlay);
		    if (prefab)
		    {
			    SpaceBridgeOverlay obj = WorldView.Current.AddOverlayUiPrefab<SpaceBridgeOverlay>(prefab);
			    if (obj != null)
			    {
				    obj.Track(entity);
			    }
			    else
			    {
				    Logger.Error(ErrorCodes.ResourceMissing, "Not SpaceBridgeOverlay.");
			    }
			    return obj;
		    }
        }

		return null;
	}

    private static bool CanShowUI()
    {
        int chestCount = SpaceBridgeDialog.GetNumChestsToShow();
        int roosterCount = ConfigUtils.GetRoosterCountForChestShopCategory();
        return (chestCount > 0 || roosterCount > 0);
    }

    // base overrides

    protected override void Start()
    {
		base.Start();

        if(overlayText!=null)
        {
            overlayText.text = GetOverlayText();
        }
    }

    private void OnEnable()
    {
        if (overlayText != null)
        {
            overlayText.text = GetOverlayText();
        }

        // Checked after the text update, so an overlay whose counts both dropped to zero while it
        // was disabled is removed when it comes back.
        if(!CanShowUI())
        {
            Destroy(gameObject);
        }
	}

    private string GetOverlayText()
    {
        int chestNum = SpaceBridgeDialog.GetNumChestsToShow();
        int roosterNum = ConfigUtils.GetRoosterCountForChestShopCategory();

        string overlayText = string.Empty;

        // Chests take priority: 2 chests and 3 roosters gives the plural chest string with amount
        // 2, and the rooster strings show only when there are no chests.
        if (chestNum > 0)
        {
            Dictionary<string, string> tran = new Dictionary<string, string>();
            tran.Add("amount", chestNum.ToString());
            if(chestNum==1)
            {
                overlayText = Lang.Tran("space-bridge-overlay-chest", tran, "[amount] x CRYSTAL AVAILABLE");
            }
            else
            {
                overlayText = Lang.Tran("space-bridge-overlay-chests", tran, "[amount] x CRYSTALS AVAILABLE");
            }
        }
        else if(roosterNum>0)
        {
            Dictionary<string, string> tran = new Dictionary<string, string>();
            tran.Add("amount", roosterNum.ToString());
            if (roosterNum == 1)
            {
                overlayText = Lang.Tran("space-bridge-overlay-shop-crystal", tran, "[amount] CLAIM CRYSTAL");
            }
            else
            {
                overlayText = Lang.Tran("space-bridge-overlay-shop-crystals", tran, "[amount] CLAIM CRYSTALS");
            }
        }

        return overlayText;
    }
}
