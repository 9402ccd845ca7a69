/*
 * Shows the HUD used while visiting another player's base, naming the base's defensive owner and
 * their alliance. On Start it also reveals the building info tip and switches to the visit music.
 * Exit ends the world session, and the profile button opens the owner's profile when one is
 * available.
 */
using UnityEngine;
using com.torvinex.wolf.config;

public class VisitHud : BaseHudUi
{
    [SerializeField] private UILabel label;
    [SerializeField] private UILabel allianceName;
    [SerializeField] private BuildingInfoTip buildingInfo;

    private void Start()
    {
        if(buildingInfo)
        {
            buildingInfo.gameObject.SetActive(true);
        }

        var playerInfo = TileWorld.Primary.DefensiveOwner.PlayerInfo;
        PopulateUtil.Populate(label, playerInfo.Name);
        // The alliance name passed is null when the owner has no alliance.
        PopulateUtil.Activate(allianceName, playerInfo.Alliance == null ? null : playerInfo.Alliance.Name);

        Sound.SwitchMusic(Sound.Music.Visit);
    }
    
	public void ExitClicked()
	{
		TileWorld.Primary.WorldSession.OnEndOfSession();
    }

    public void ProfileClicked()
    {
        var player = TileWorld.Primary.DefensiveOwner.PlayerInfo;
        // The profile dialog opens only when both the player info and its profile exist.
        if (player != null && player.Profile != null)
        {
            PlayerProfileDialog.Show(player.Profile);
        }
    }

    public static VisitHud Show()
    {
        var prefab = ResourceLoader.Instance.LoadWithFallback((config) => { return config.uiConfig.visitHud; }) as GameObject;
        // Returns null without creating anything when the prefab fails to load.
        return prefab ? RootUI.AddPrefab<VisitHud>(prefab) : null;        
    }
}
