/*
 * Null-safe extension methods that pass a campaign node's or group's name or description through
 * Lang.Tran, returning an empty string for a null receiver.
 */
using com.torvinex.wolf.config;


public static class CampaignUtils
{
	public static string GetTitle(this CampaignNode node)
	{
		return node != null ? Lang.Tran(node.name) : string.Empty;
	}

	public static string GetDescription(this CampaignNode node)
	{
		return node != null ? Lang.Tran(node.desc) : string.Empty;
	}

	public static string GetDescription(this CampaignGroup group)
	{
		return group != null ? Lang.Tran(group.description) : string.Empty;
	}

	public static string GetTitle(this CampaignGroup group)
	{
		return group != null ? Lang.Tran(group.name) : string.Empty;
	}
}
