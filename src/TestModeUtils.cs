/*
 * Builds a TileWorld from the layout of the campaign level with id "blank".
 */
using com.torvinex.wolf.config;

public static class TestModeUtils
{
	public static TileWorld CreateTestBattleWorld()
	{
		var CampaignLevel = Config.Shared.GetCampaignLevelById("blank");
		var layout = CampaignLevel.layout;
		BattleWorldSetup setup = new BattleWorldSetup(layout);
		
		return new TileWorld(setup);
	}
}
