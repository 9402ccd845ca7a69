/*
 * Fills the troop reveal overlay from an unlock reward: name, description, stars, level-one power
 * and class icon. It also loads the troop's deploy audio and posts its deploy sound event. OnClick
 * only invokes the stored callback.
 */
using System;
using com.torvinex.wolf.config;
using UnityEngine;

public class SpaceBridgeTroopOverlay : MonoBehaviour
{
	private Action clickCallback;
	[SerializeField]
	private TroopStarComponent troopStars;
	[SerializeField]
	private UILabel troopName;
	[SerializeField]
	private UILabel troopDesc;
	[SerializeField]
	private UILabel powerLevel;
	[SerializeField]
	private UISprite classIcon;
    /// <summary>
    /// Each part is skipped when its data or widget is missing. A null reward leaves the widgets
    /// untouched but still stores the callback.
    /// </summary>
    public void SetUp(TroopUnlockReward reward, Action callback)
	{
		clickCallback = null;
		if(callback != null)
		{
			clickCallback += callback;
		}
		if(reward != null)
		{
			TroopUpgradePath path = Config.Shared.GetTroopUpgradePathById(reward.troopUpgradePath_id);
			if(path != null)
			{
				if(path.troopIdentity != null)
				{
					ResourceLoader.Instance.LoadAudio(path.troopIdentity.id, TroopUtils.GetTroopDepolySFXAsset(path.troopIdentity.id), true);
					if(troopName != null)
					{
						troopName.text = Lang.Tran(path.troopIdentity.name);
					}
					if(troopDesc != null)
					{
						troopDesc.text = Lang.Tran(path.troopIdentity.description);
					}
				}

				if(troopStars != null)
				{
					troopStars.SetStars(path.troopStars);
				}
				if(powerLevel != null)
				{
					TroopTemplate template = TroopUtils.GetTroopLevel(path, 1);
					// The translated text gets the level-one power filled into its Power
					// placeholder; the label is cleared when that level is missing.
					powerLevel.text = (template == null) ? string.Empty : Lang.Tran("power-n", "Power", TroopUtils.GetTroopPower(template).ToString(), "Power [Power]");
					if(template != null && classIcon != null)
					{
						ResourceLoader.Instance.LoadInto(classIcon, TroopUtils.GetTroopClass(template).icon, true);
					}
				}
				
				// The sound event is posted only when the path yields a non-empty event name.
				string sfx = TroopUtils.GetTroopDeploySoundEvent(path);
				if(!string.IsNullOrEmpty(sfx))
				{
					Sound.PostEvent(sfx);
				}
			}
		}
	}

	public void OnClick()
	{
		if(clickCallback != null)
		{
			clickCallback.Invoke();
		}
	}
}
