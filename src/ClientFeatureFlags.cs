using com.torvinex.wolf.config;

/// <summary>
/// Client features switched on from the game config: a feature is the client feature template
/// whose id is the feature's number, as PostBattleXPDialog looks it up. It is on where the template
/// allows it outside debug (or debug is allowed on this device) and its requirement, if any,
/// holds; a feature with no template is off.
/// </summary>
public static class ClientFeatureFlags
{
	public enum ClientFeatureType
	{
		AnyPurchaseClosesBundleDialog,
		BattleMenuAfterBattle,
		CanSkipOnTroopXPScreen,
		Conga,
		DataDriveCurrencyStash,
		DisableAlliances,
		DisableWar,
		DontSendIapsToSwrve,
		EmptyShuttleOnTroopSelect,
		FeedbackButton,
		ForceUserToFillShuttle,
		Leaderboard,
		MoveableCanvasTroopCam,
		PlayerProfileScreen,
		PointsEvents,
		RaidMenuAfterBattle,
		ResearchLab,
		ShowMinionsInSpaceship,
		SquadSelect,
		SwapFactionSelect,
		TimeLimitedBundles,
		TroopsReactToAttacks,
	}

	public static bool IsFeatureEnabled(ClientFeatureType feature)
	{
		var template = Config.Shared == null ? null : Config.Shared.GetClientFeatureById(((int)feature).ToString());
		return template != null && IsEnabled(template);
	}

	public static bool IsEnabled(ClientFeatureTemplate template)
	{
		return (template.enabledNonDebug || DeviceSettings.DebugAllowed)
			&& (template.requirement == null || Requirements.Eval(template.requirement));
	}
}
