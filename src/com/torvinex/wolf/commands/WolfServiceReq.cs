/*
 * Turns one batched request into the wire format and back, as a ProtoItem subclass that keeps its
 * own key table. The message holds an int id, an optional ReqRepType and 89 nullable nested
 * requests under keys 3 to 91. ReadKey stores each key that arrives in its matching field and
 * skips any key it does not know. Write sends id, then type only when it is set, then every
 * non-null nested request in rising key order. Both methods spell out the key numbers literally,
 * so the two lists must agree with each other and with whatever reads or writes the bytes on the
 * other end.
 */
using System.ComponentModel;
using raksha;

namespace com.torvinex.wolf.commands {
/// <summary>
/// One request of a batch (BatchReq.requests). id pairs it with its WolfServiceResp; each command
/// sets the one field of its request kind, and some also set type. Keys 1 and 2 are the header and
/// the request fields follow from key 3 in declaration order.
/// </summary>
public class WolfServiceReq : ProtoItem {

	/// <summary>
	/// Key 1. It is the only field with no DefaultValue attribute and no check in Write, so an id
	/// of zero is still sent and read back as zero.
	/// </summary>
	public int id;

	/// <summary>
	/// Key 2. UnknownReqRepType is the value Write leaves out. A message without key 2 reads back
	/// with the field still at that value, because ReadKey assigns only the keys that are present.
	/// </summary>
	[DefaultValue(ReqRepType.UnknownReqRepType)]
	public ReqRepType type;

	/// <summary>
	/// Key 3, the first nested request. Every nested field starts as null and carries
	/// DefaultValue(null), which is the value Write omits. Keys run in the ordinal alphabetical
	/// order of the field names, from abdicate at 3 to visitPlayer at 91. A new kind sorted into
	/// the middle of that list would still need a key above 91 if the keys already in use are to
	/// stay the same.
	/// </summary>
	[DefaultValue(null)]
	public ReqAbdicate abdicate = null;

	[DefaultValue(null)]
	public ReqAlliancePointsEventLeaderboard alliancePointsEventLeaderboard = null;

	[DefaultValue(null)]
	public ReqApproveMembership approveMembership = null;

	[DefaultValue(null)]
	public ReqAssignTroopToBuilding assignTroopToBuilding = null;

	[DefaultValue(null)]
	public ReqAttackContestNode attackContestNode = null;

	[DefaultValue(null)]
	public ReqBuyBuilding buyBuilding = null;

	[DefaultValue(null)]
	public ReqBuyChest buyChest = null;

	[DefaultValue(null)]
	public ReqBuyResource buyResource = null;

	[DefaultValue(null)]
	public ReqCancelMembership cancelMembership = null;

	[DefaultValue(null)]
	public ReqChangeRole changeRole = null;

	[DefaultValue(null)]
	public ReqChargeBuilding chargeBuilding = null;

	[DefaultValue(null)]
	public ReqClaimMembership claimMembership = null;

	[DefaultValue(null)]
	public ReqClaimReward claimReward = null;

	[DefaultValue(null)]
	public ReqClaimTutorialGift claimTutorialGift = null;

	[DefaultValue(null)]
	public ReqCompleteQuest completeQuest = null;

	[DefaultValue(null)]
	public ReqConfirmFaction confirmFaction = null;

	[DefaultValue(null)]
	public ReqConsumeInventory consumeInventory = null;

	[DefaultValue(null)]
	public ReqConsumeInventoryChest consumeInventoryChest = null;

	[DefaultValue(null)]
	public ReqConsumePurchase consumePurchase = null;

	[DefaultValue(null)]
	public ReqContributeToAllianceProject contributeToAllianceProject = null;

	/// <summary>
	/// Key 23. The field's name does not match its type, ReqPointsEventContributionLeaderboard. The
	/// wire sees only the key, so the name can differ without effect as long as both methods keep
	/// pairing key 23 with this field.
	/// </summary>
	[DefaultValue(null)]
	public ReqPointsEventContributionLeaderboard contributionLeaderboard = null;

	[DefaultValue(null)]
	public ReqCreateAlliance createAlliance = null;

	[DefaultValue(null)]
	public ReqEditVillage editVillage = null;

	[DefaultValue(null)]
	public ReqFindAlliance findAlliance = null;

	[DefaultValue(null)]
	public ReqFindPlayerToAttack findPlayerToAttack = null;

	[DefaultValue(null)]
	public ReqFinishBuilding finishBuilding = null;

	[DefaultValue(null)]
	public ReqFinishTroopStage finishTroopStage = null;

	[DefaultValue(null)]
	public ReqFreeTopup freeTopup = null;

	[DefaultValue(null)]
	public ReqGetAllianceMembers getAllianceMembers = null;

	[DefaultValue(null)]
	public ReqGetAllianceProjects getAllianceProjects = null;

	[DefaultValue(null)]
	public ReqGetAllianceRecommendations getAllianceRecommendations = null;

	[DefaultValue(null)]
	public ReqGetChat getChat = null;

	[DefaultValue(null)]
	public ReqGetWarProgress getWarProgress = null;

	[DefaultValue(null)]
	public ReqHarvestResource harvestResource = null;

	[DefaultValue(null)]
	public ReqHarvestStones harvestStones = null;

	[DefaultValue(null)]
	public ReqKickMember kickMember = null;

	[DefaultValue(null)]
	public ReqLeaderboard leaderboard = null;

	[DefaultValue(null)]
	public ReqLeaderboardDashboard leaderboardDashboard = null;

	[DefaultValue(null)]
	public ReqLeaveAlliance leaveAlliance = null;

	[DefaultValue(null)]
	public ReqNudgeContest nudgeContest = null;

	[DefaultValue(null)]
	public ReqOnlineStatus onlineStatus = null;

	[DefaultValue(null)]
	public ReqPayForBattle payForBattle = null;

	[DefaultValue(null)]
	public ReqPayToSkipBuilding payToSkipBuilding = null;

	[DefaultValue(null)]
	public ReqPayToSkipContest payToSkipContest = null;

	[DefaultValue(null)]
	public ReqPayToSkipProjectDonation payToSkipProjectDonation = null;

	[DefaultValue(null)]
	public ReqPayToSkipTroopReturnTime payToSkipTroopReturnTime = null;

	[DefaultValue(null)]
	public ReqPayToSkipTroopStage payToSkipTroopStage = null;

	[DefaultValue(null)]
	public ReqPlayerLevelUp playerLevelUp = null;

	[DefaultValue(null)]
	public ReqPoll poll = null;

	[DefaultValue(null)]
	public ReqReconcileAttacks reconcileAttacks = null;

	[DefaultValue(null)]
	public ReqReconcileEliteStage reconcileEliteStage = null;

	[DefaultValue(null)]
	public ReqRecordOngoingBattleInput recordOngoingBattleInput = null;

	[DefaultValue(null)]
	public ReqRecordOngoingBattleStart recordOngoingBattleStart = null;

	[DefaultValue(null)]
	public ReqRedeemPromoCode redeemPromoCode = null;

	[DefaultValue(null)]
	public ReqRegisterDevice registerDevice = null;

	[DefaultValue(null)]
	public ReqReplay replay = null;

	[DefaultValue(null)]
	public ReqReportOffence reportOffence = null;

	/// <summary>
	/// Keys 60 to 63 belong to the four fields whose names keep the req prefix: reqNameVillage,
	/// reqPreSync, reqSaveBattle and reqSync. They sort under "req" and so sit between
	/// reportOffence at 59 and requestMembership at 64.
	/// </summary>
	[DefaultValue(null)]
	public ReqNameVillage reqNameVillage = null;

	[DefaultValue(null)]
	public ReqPreSync reqPreSync = null;

	[DefaultValue(null)]
	public ReqSaveBattle reqSaveBattle = null;

	[DefaultValue(null)]
	public ReqSync reqSync = null;

	/// <summary>
	/// Key 64. The keys continue after the prefixed fields without a gap, so every number from 3 to
	/// 91 is taken.
	/// </summary>
	[DefaultValue(null)]
	public ReqRequestMembership requestMembership = null;

	[DefaultValue(null)]
	public ReqSaveCampaignBattle saveCampaignBattle = null;

	[DefaultValue(null)]
	public ReqScoutWarRival scoutWarRival = null;

	[DefaultValue(null)]
	public ReqSelectFaction selectFaction = null;

	[DefaultValue(null)]
	public ReqSendChat sendChat = null;

	[DefaultValue(null)]
	public ReqSetAllianceFlag setAllianceFlag = null;

	[DefaultValue(null)]
	public ReqSetInAppPurchaseTimelines setInAppPurchaseTimelines = null;

	[DefaultValue(null)]
	public ReqSetPersonalFlag setPersonalFlag = null;

	[DefaultValue(null)]
	public ReqStartCampaignBattle startCampaignBattle = null;

	[DefaultValue(null)]
	public ReqStartEliteMode startEliteMode = null;

	[DefaultValue(null)]
	public ReqStartKingdomLeague startKingdomLeague = null;

	[DefaultValue(null)]
	public ReqStartPersonalTournament startPersonalTournament = null;

	[DefaultValue(null)]
	public ReqStartPurchase startPurchase = null;

	[DefaultValue(null)]
	public ReqStashReward stashReward = null;

	[DefaultValue(null)]
	public ReqSwitchBuildingVariant switchBuildingVariant = null;

	[DefaultValue(null)]
	public ReqUnlockWorkshopSlot unlockWorkshopSlot = null;

	[DefaultValue(null)]
	public ReqUpdateAllianceSettings updateAllianceSettings = null;

	[DefaultValue(null)]
	public ReqUpdateDisabledNotifications updateDisabledNotifications = null;

	[DefaultValue(null)]
	public ReqUpdatePreviousBattleSetup updatePreviousBattleSetup = null;

	[DefaultValue(null)]
	public ReqUpdatePushNotificationTimes updatePushNotificationTimes = null;

	[DefaultValue(null)]
	public ReqUpdateRateGame updateRateGame = null;

	[DefaultValue(null)]
	public ReqUpdateRoosters updateRoosters = null;

	[DefaultValue(null)]
	public ReqUpdateSwitches updateSwitches = null;

	[DefaultValue(null)]
	public ReqUpgradeBuilding upgradeBuilding = null;

	[DefaultValue(null)]
	public ReqUpgradeTechnique upgradeTechnique = null;

	[DefaultValue(null)]
	public ReqUpgradeTroop upgradeTroop = null;

	[DefaultValue(null)]
	public ReqUpgradeTroopStage upgradeTroopStage = null;

	/// <summary>
	/// Key 91, the highest key ReadKey handles. Any key above it falls through to the default case.
	/// </summary>
	[DefaultValue(null)]
	public ReqVisitPlayer visitPlayer = null;

	/// <summary>
	/// Handles one key per call by assigning exactly one field, or by skipping. Fields whose keys
	/// never arrive keep their initial values: zero, UnknownReqRepType or null. When a key arrives
	/// twice, the later value overwrites the earlier one, for the scalars and for the nested
	/// requests alike.
	/// </summary>
	protected override void ReadKey ( int _key, ProtoInput _input ) {
		switch ( _key ) {
		case 1:
			// Read as a signed int, matching the int that Write passes under key 1. Nothing here
			// compares the id with other requests, so this class does not notice a repeated id.
			id = ( _input.ReadInt() );
			break;
		case 2:
			// The uint is cast straight to ReqRepType with no range check. A number the enum does
			// not name is therefore kept as that raw number and not rejected.
			type = (ReqRepType)_input.ReadUint();
			break;
		case 3:
			// Each nested case has the same shape: ReadObject is given the field's type and its
			// result is cast back to that type. The typeof and the cast must both match the field
			// for each key. For example, key 3 reads a ReqAbdicate into abdicate.
			abdicate = (ReqAbdicate)_input.ReadObject ( typeof (ReqAbdicate) );
			break;
		case 4:
			alliancePointsEventLeaderboard = (ReqAlliancePointsEventLeaderboard)_input.ReadObject ( typeof (ReqAlliancePointsEventLeaderboard) );
			break;
		case 5:
			approveMembership = (ReqApproveMembership)_input.ReadObject ( typeof (ReqApproveMembership) );
			break;
		case 6:
			assignTroopToBuilding = (ReqAssignTroopToBuilding)_input.ReadObject ( typeof (ReqAssignTroopToBuilding) );
			break;
		case 7:
			attackContestNode = (ReqAttackContestNode)_input.ReadObject ( typeof (ReqAttackContestNode) );
			break;
		case 8:
			buyBuilding = (ReqBuyBuilding)_input.ReadObject ( typeof (ReqBuyBuilding) );
			break;
		case 9:
			buyChest = (ReqBuyChest)_input.ReadObject ( typeof (ReqBuyChest) );
			break;
		case 10:
			buyResource = (ReqBuyResource)_input.ReadObject ( typeof (ReqBuyResource) );
			break;
		case 11:
			cancelMembership = (ReqCancelMembership)_input.ReadObject ( typeof (ReqCancelMembership) );
			break;
		case 12:
			changeRole = (ReqChangeRole)_input.ReadObject ( typeof (ReqChangeRole) );
			break;
		case 13:
			chargeBuilding = (ReqChargeBuilding)_input.ReadObject ( typeof (ReqChargeBuilding) );
			break;
		case 14:
			claimMembership = (ReqClaimMembership)_input.ReadObject ( typeof (ReqClaimMembership) );
			break;
		case 15:
			claimReward = (ReqClaimReward)_input.ReadObject ( typeof (ReqClaimReward) );
			break;
		case 16:
			claimTutorialGift = (ReqClaimTutorialGift)_input.ReadObject ( typeof (ReqClaimTutorialGift) );
			break;
		case 17:
			completeQuest = (ReqCompleteQuest)_input.ReadObject ( typeof (ReqCompleteQuest) );
			break;
		case 18:
			confirmFaction = (ReqConfirmFaction)_input.ReadObject ( typeof (ReqConfirmFaction) );
			break;
		case 19:
			consumeInventory = (ReqConsumeInventory)_input.ReadObject ( typeof (ReqConsumeInventory) );
			break;
		case 20:
			consumeInventoryChest = (ReqConsumeInventoryChest)_input.ReadObject ( typeof (ReqConsumeInventoryChest) );
			break;
		case 21:
			consumePurchase = (ReqConsumePurchase)_input.ReadObject ( typeof (ReqConsumePurchase) );
			break;
		case 22:
			contributeToAllianceProject = (ReqContributeToAllianceProject)_input.ReadObject ( typeof (ReqContributeToAllianceProject) );
			break;
		case 23:
			// Key 23 reads a ReqPointsEventContributionLeaderboard into contributionLeaderboard.
			// This matches the pairing Write uses for the same key.
			contributionLeaderboard = (ReqPointsEventContributionLeaderboard)_input.ReadObject ( typeof (ReqPointsEventContributionLeaderboard) );
			break;
		case 24:
			createAlliance = (ReqCreateAlliance)_input.ReadObject ( typeof (ReqCreateAlliance) );
			break;
		case 25:
			editVillage = (ReqEditVillage)_input.ReadObject ( typeof (ReqEditVillage) );
			break;
		case 26:
			findAlliance = (ReqFindAlliance)_input.ReadObject ( typeof (ReqFindAlliance) );
			break;
		case 27:
			findPlayerToAttack = (ReqFindPlayerToAttack)_input.ReadObject ( typeof (ReqFindPlayerToAttack) );
			break;
		case 28:
			finishBuilding = (ReqFinishBuilding)_input.ReadObject ( typeof (ReqFinishBuilding) );
			break;
		case 29:
			finishTroopStage = (ReqFinishTroopStage)_input.ReadObject ( typeof (ReqFinishTroopStage) );
			break;
		case 30:
			freeTopup = (ReqFreeTopup)_input.ReadObject ( typeof (ReqFreeTopup) );
			break;
		case 31:
			getAllianceMembers = (ReqGetAllianceMembers)_input.ReadObject ( typeof (ReqGetAllianceMembers) );
			break;
		case 32:
			getAllianceProjects = (ReqGetAllianceProjects)_input.ReadObject ( typeof (ReqGetAllianceProjects) );
			break;
		case 33:
			getAllianceRecommendations = (ReqGetAllianceRecommendations)_input.ReadObject ( typeof (ReqGetAllianceRecommendations) );
			break;
		case 34:
			getChat = (ReqGetChat)_input.ReadObject ( typeof (ReqGetChat) );
			break;
		case 35:
			getWarProgress = (ReqGetWarProgress)_input.ReadObject ( typeof (ReqGetWarProgress) );
			break;
		case 36:
			harvestResource = (ReqHarvestResource)_input.ReadObject ( typeof (ReqHarvestResource) );
			break;
		case 37:
			harvestStones = (ReqHarvestStones)_input.ReadObject ( typeof (ReqHarvestStones) );
			break;
		case 38:
			kickMember = (ReqKickMember)_input.ReadObject ( typeof (ReqKickMember) );
			break;
		case 39:
			leaderboard = (ReqLeaderboard)_input.ReadObject ( typeof (ReqLeaderboard) );
			break;
		case 40:
			leaderboardDashboard = (ReqLeaderboardDashboard)_input.ReadObject ( typeof (ReqLeaderboardDashboard) );
			break;
		case 41:
			leaveAlliance = (ReqLeaveAlliance)_input.ReadObject ( typeof (ReqLeaveAlliance) );
			break;
		case 42:
			nudgeContest = (ReqNudgeContest)_input.ReadObject ( typeof (ReqNudgeContest) );
			break;
		case 43:
			onlineStatus = (ReqOnlineStatus)_input.ReadObject ( typeof (ReqOnlineStatus) );
			break;
		case 44:
			payForBattle = (ReqPayForBattle)_input.ReadObject ( typeof (ReqPayForBattle) );
			break;
		case 45:
			payToSkipBuilding = (ReqPayToSkipBuilding)_input.ReadObject ( typeof (ReqPayToSkipBuilding) );
			break;
		case 46:
			payToSkipContest = (ReqPayToSkipContest)_input.ReadObject ( typeof (ReqPayToSkipContest) );
			break;
		case 47:
			payToSkipProjectDonation = (ReqPayToSkipProjectDonation)_input.ReadObject ( typeof (ReqPayToSkipProjectDonation) );
			break;
		case 48:
			payToSkipTroopReturnTime = (ReqPayToSkipTroopReturnTime)_input.ReadObject ( typeof (ReqPayToSkipTroopReturnTime) );
			break;
		case 49:
			payToSkipTroopStage = (ReqPayToSkipTroopStage)_input.ReadObject ( typeof (ReqPayToSkipTroopStage) );
			break;
		case 50:
			playerLevelUp = (ReqPlayerLevelUp)_input.ReadObject ( typeof (ReqPlayerLevelUp) );
			break;
		case 51:
			poll = (ReqPoll)_input.ReadObject ( typeof (ReqPoll) );
			break;
		case 52:
			reconcileAttacks = (ReqReconcileAttacks)_input.ReadObject ( typeof (ReqReconcileAttacks) );
			break;
		case 53:
			reconcileEliteStage = (ReqReconcileEliteStage)_input.ReadObject ( typeof (ReqReconcileEliteStage) );
			break;
		case 54:
			recordOngoingBattleInput = (ReqRecordOngoingBattleInput)_input.ReadObject ( typeof (ReqRecordOngoingBattleInput) );
			break;
		case 55:
			recordOngoingBattleStart = (ReqRecordOngoingBattleStart)_input.ReadObject ( typeof (ReqRecordOngoingBattleStart) );
			break;
		case 56:
			redeemPromoCode = (ReqRedeemPromoCode)_input.ReadObject ( typeof (ReqRedeemPromoCode) );
			break;
		case 57:
			registerDevice = (ReqRegisterDevice)_input.ReadObject ( typeof (ReqRegisterDevice) );
			break;
		case 58:
			replay = (ReqReplay)_input.ReadObject ( typeof (ReqReplay) );
			break;
		case 59:
			reportOffence = (ReqReportOffence)_input.ReadObject ( typeof (ReqReportOffence) );
			break;
		case 60:
			// Keys 60 to 63 fill the req-prefixed fields and are read in the same way as every
			// other nested request.
			reqNameVillage = (ReqNameVillage)_input.ReadObject ( typeof (ReqNameVillage) );
			break;
		case 61:
			reqPreSync = (ReqPreSync)_input.ReadObject ( typeof (ReqPreSync) );
			break;
		case 62:
			reqSaveBattle = (ReqSaveBattle)_input.ReadObject ( typeof (ReqSaveBattle) );
			break;
		case 63:
			reqSync = (ReqSync)_input.ReadObject ( typeof (ReqSync) );
			break;
		case 64:
			requestMembership = (ReqRequestMembership)_input.ReadObject ( typeof (ReqRequestMembership) );
			break;
		case 65:
			saveCampaignBattle = (ReqSaveCampaignBattle)_input.ReadObject ( typeof (ReqSaveCampaignBattle) );
			break;
		case 66:
			scoutWarRival = (ReqScoutWarRival)_input.ReadObject ( typeof (ReqScoutWarRival) );
			break;
		case 67:
			selectFaction = (ReqSelectFaction)_input.ReadObject ( typeof (ReqSelectFaction) );
			break;
		case 68:
			sendChat = (ReqSendChat)_input.ReadObject ( typeof (ReqSendChat) );
			break;
		case 69:
			setAllianceFlag = (ReqSetAllianceFlag)_input.ReadObject ( typeof (ReqSetAllianceFlag) );
			break;
		case 70:
			setInAppPurchaseTimelines = (ReqSetInAppPurchaseTimelines)_input.ReadObject ( typeof (ReqSetInAppPurchaseTimelines) );
			break;
		case 71:
			setPersonalFlag = (ReqSetPersonalFlag)_input.ReadObject ( typeof (ReqSetPersonalFlag) );
			break;
		case 72:
			startCampaignBattle = (ReqStartCampaignBattle)_input.ReadObject ( typeof (ReqStartCampaignBattle) );
			break;
		case 73:
			startEliteMode = (ReqStartEliteMode)_input.ReadObject ( typeof (ReqStartEliteMode) );
			break;
		case 74:
			startKingdomLeague = (ReqStartKingdomLeague)_input.ReadObject ( typeof (ReqStartKingdomLeague) );
			break;
		case 75:
			startPersonalTournament = (ReqStartPersonalTournament)_input.ReadObject ( typeof (ReqStartPersonalTournament) );
			break;
		case 76:
			startPurchase = (ReqStartPurchase)_input.ReadObject ( typeof (ReqStartPurchase) );
			break;
		case 77:
			stashReward = (ReqStashReward)_input.ReadObject ( typeof (ReqStashReward) );
			break;
		case 78:
			switchBuildingVariant = (ReqSwitchBuildingVariant)_input.ReadObject ( typeof (ReqSwitchBuildingVariant) );
			break;
		case 79:
			unlockWorkshopSlot = (ReqUnlockWorkshopSlot)_input.ReadObject ( typeof (ReqUnlockWorkshopSlot) );
			break;
		case 80:
			updateAllianceSettings = (ReqUpdateAllianceSettings)_input.ReadObject ( typeof (ReqUpdateAllianceSettings) );
			break;
		case 81:
			updateDisabledNotifications = (ReqUpdateDisabledNotifications)_input.ReadObject ( typeof (ReqUpdateDisabledNotifications) );
			break;
		case 82:
			updatePreviousBattleSetup = (ReqUpdatePreviousBattleSetup)_input.ReadObject ( typeof (ReqUpdatePreviousBattleSetup) );
			break;
		case 83:
			updatePushNotificationTimes = (ReqUpdatePushNotificationTimes)_input.ReadObject ( typeof (ReqUpdatePushNotificationTimes) );
			break;
		case 84:
			updateRateGame = (ReqUpdateRateGame)_input.ReadObject ( typeof (ReqUpdateRateGame) );
			break;
		case 85:
			updateRoosters = (ReqUpdateRoosters)_input.ReadObject ( typeof (ReqUpdateRoosters) );
			break;
		case 86:
			updateSwitches = (ReqUpdateSwitches)_input.ReadObject ( typeof (ReqUpdateSwitches) );
			break;
		case 87:
			upgradeBuilding = (ReqUpgradeBuilding)_input.ReadObject ( typeof (ReqUpgradeBuilding) );
			break;
		case 88:
			upgradeTechnique = (ReqUpgradeTechnique)_input.ReadObject ( typeof (ReqUpgradeTechnique) );
			break;
		case 89:
			upgradeTroop = (ReqUpgradeTroop)_input.ReadObject ( typeof (ReqUpgradeTroop) );
			break;
		case 90:
			upgradeTroopStage = (ReqUpgradeTroopStage)_input.ReadObject ( typeof (ReqUpgradeTroopStage) );
			break;
		case 91:
			// Key 91 is the last case. Together with key 3 it marks the range of nested requests
			// this class can read.
			visitPlayer = (ReqVisitPlayer)_input.ReadObject ( typeof (ReqVisitPlayer) );
			break;
		// Key 0 and every key above 91 reach this case and are passed to Skip, so a message with
		// keys this class does not declare can still be read. The skipped values are dropped and
		// do not come back out of Write.
		default:
			_input.Skip();
			break;
		}
	}

	/// <summary>
	/// Writes keys in rising order: 1, then 2, then 3 to 91. For id 7, type left unknown and only
	/// buyChest set, the output is key 1 carrying 7, then key 9 carrying the ReqBuyChest, and
	/// nothing else.
	/// </summary>
	public override void Write ( ProtoOutput _output ) {
		// id is always written, so that the reply can be paired with its request.
		_output.Write( 1, id );
		// Leaving out the unknown value keeps Write in step with ReadKey, since an absent key 2
		// reads back as UnknownReqRepType anyway.
		if ( type != ReqRepType.UnknownReqRepType ) {
			// Sent as a uint, which matches the ReadUint in ReadKey.
			_output.Write( 2, (uint)type );
		}
		// Each nested request is written only when it is set. Nothing in this class checks that
		// just one is set: if two fields were filled on the same object, both would go out under
		// their own keys, and ReadKey would fill both on the other side.
		if ( abdicate != null ) {
			_output.Write( 3, abdicate );
		}
		if ( alliancePointsEventLeaderboard != null ) {
			_output.Write( 4, alliancePointsEventLeaderboard );
		}
		if ( approveMembership != null ) {
			_output.Write( 5, approveMembership );
		}
		if ( assignTroopToBuilding != null ) {
			_output.Write( 6, assignTroopToBuilding );
		}
		if ( attackContestNode != null ) {
			_output.Write( 7, attackContestNode );
		}
		if ( buyBuilding != null ) {
			_output.Write( 8, buyBuilding );
		}
		if ( buyChest != null ) {
			_output.Write( 9, buyChest );
		}
		if ( buyResource != null ) {
			_output.Write( 10, buyResource );
		}
		if ( cancelMembership != null ) {
			_output.Write( 11, cancelMembership );
		}
		if ( changeRole != null ) {
			_output.Write( 12, changeRole );
		}
		if ( chargeBuilding != null ) {
			_output.Write( 13, chargeBuilding );
		}
		if ( claimMembership != null ) {
			_output.Write( 14, claimMembership );
		}
		if ( claimReward != null ) {
			_output.Write( 15, claimReward );
		}
		if ( claimTutorialGift != null ) {
			_output.Write( 16, claimTutorialGift );
		}
		if ( completeQuest != null ) {
			_output.Write( 17, completeQuest );
		}
		if ( confirmFaction != null ) {
			_output.Write( 18, confirmFaction );
		}
		if ( consumeInventory != null ) {
			_output.Write( 19, consumeInventory );
		}
		if ( consumeInventoryChest != null ) {
			_output.Write( 20, consumeInventoryChest );
		}
		if ( consumePurchase != null ) {
			_output.Write( 21, consumePurchase );
		}
		if ( contributeToAllianceProject != null ) {
			_output.Write( 22, contributeToAllianceProject );
		}
		// Key 23 carries contributionLeaderboard, whose type name differs from the field name. The
		// pairing here must match case 23 in ReadKey.
		if ( contributionLeaderboard != null ) {
			_output.Write( 23, contributionLeaderboard );
		}
		if ( createAlliance != null ) {
			_output.Write( 24, createAlliance );
		}
		if ( editVillage != null ) {
			_output.Write( 25, editVillage );
		}
		if ( findAlliance != null ) {
			_output.Write( 26, findAlliance );
		}
		if ( findPlayerToAttack != null ) {
			_output.Write( 27, findPlayerToAttack );
		}
		if ( finishBuilding != null ) {
			_output.Write( 28, finishBuilding );
		}
		if ( finishTroopStage != null ) {
			_output.Write( 29, finishTroopStage );
		}
		if ( freeTopup != null ) {
			_output.Write( 30, freeTopup );
		}
		if ( getAllianceMembers != null ) {
			_output.Write( 31, getAllianceMembers );
		}
		if ( getAllianceProjects != null ) {
			_output.Write( 32, getAllianceProjects );
		}
		if ( getAllianceRecommendations != null ) {
			_output.Write( 33, getAllianceRecommendations );
		}
		if ( getChat != null ) {
			_output.Write( 34, getChat );
		}
		if ( getWarProgress != null ) {
			_output.Write( 35, getWarProgress );
		}
		if ( harvestResource != null ) {
			_output.Write( 36, harvestResource );
		}
		if ( harvestStones != null ) {
			_output.Write( 37, harvestStones );
		}
		if ( kickMember != null ) {
			_output.Write( 38, kickMember );
		}
		if ( leaderboard != null ) {
			_output.Write( 39, leaderboard );
		}
		if ( leaderboardDashboard != null ) {
			_output.Write( 40, leaderboardDashboard );
		}
		if ( leaveAlliance != null ) {
			_output.Write( 41, leaveAlliance );
		}
		if ( nudgeContest != null ) {
			_output.Write( 42, nudgeContest );
		}
		if ( onlineStatus != null ) {
			_output.Write( 43, onlineStatus );
		}
		if ( payForBattle != null ) {
			_output.Write( 44, payForBattle );
		}
		if ( payToSkipBuilding != null ) {
			_output.Write( 45, payToSkipBuilding );
		}
		if ( payToSkipContest != null ) {
			_output.Write( 46, payToSkipContest );
		}
		if ( payToSkipProjectDonation != null ) {
			_output.Write( 47, payToSkipProjectDonation );
		}
		if ( payToSkipTroopReturnTime != null ) {
			_output.Write( 48, payToSkipTroopReturnTime );
		}
		if ( payToSkipTroopStage != null ) {
			_output.Write( 49, payToSkipTroopStage );
		}
		if ( playerLevelUp != null ) {
			_output.Write( 50, playerLevelUp );
		}
		if ( poll != null ) {
			_output.Write( 51, poll );
		}
		if ( reconcileAttacks != null ) {
			_output.Write( 52, reconcileAttacks );
		}
		if ( reconcileEliteStage != null ) {
			_output.Write( 53, reconcileEliteStage );
		}
		if ( recordOngoingBattleInput != null ) {
			_output.Write( 54, recordOngoingBattleInput );
		}
		if ( recordOngoingBattleStart != null ) {
			_output.Write( 55, recordOngoingBattleStart );
		}
		if ( redeemPromoCode != null ) {
			_output.Write( 56, redeemPromoCode );
		}
		if ( registerDevice != null ) {
			_output.Write( 57, registerDevice );
		}
		if ( replay != null ) {
			_output.Write( 58, replay );
		}
		if ( reportOffence != null ) {
			_output.Write( 59, reportOffence );
		}
		// Keys 60 to 63 carry the req-prefixed fields under the same null test as the rest.
		if ( reqNameVillage != null ) {
			_output.Write( 60, reqNameVillage );
		}
		if ( reqPreSync != null ) {
			_output.Write( 61, reqPreSync );
		}
		if ( reqSaveBattle != null ) {
			_output.Write( 62, reqSaveBattle );
		}
		if ( reqSync != null ) {
			_output.Write( 63, reqSync );
		}
		if ( requestMembership != null ) {
			_output.Write( 64, requestMembership );
		}
		if ( saveCampaignBattle != null ) {
			_output.Write( 65, saveCampaignBattle );
		}
		if ( scoutWarRival != null ) {
			_output.Write( 66, scoutWarRival );
		}
		if ( selectFaction != null ) {
			_output.Write( 67, selectFaction );
		}
		if ( sendChat != null ) {
			_output.Write( 68, sendChat );
		}
		if ( setAllianceFlag != null ) {
			_output.Write( 69, setAllianceFlag );
		}
		if ( setInAppPurchaseTimelines != null ) {
			_output.Write( 70, setInAppPurchaseTimelines );
		}
		if ( setPersonalFlag != null ) {
			_output.Write( 71, setPersonalFlag );
		}
		if ( startCampaignBattle != null ) {
			_output.Write( 72, startCampaignBattle );
		}
		if ( startEliteMode != null ) {
			_output.Write( 73, startEliteMode );
		}
		if ( startKingdomLeague != null ) {
			_output.Write( 74, startKingdomLeague );
		}
		if ( startPersonalTournament != null ) {
			_output.Write( 75, startPersonalTournament );
		}
		if ( startPurchase != null ) {
			_output.Write( 76, startPurchase );
		}
		if ( stashReward != null ) {
			_output.Write( 77, stashReward );
		}
		if ( switchBuildingVariant != null ) {
			_output.Write( 78, switchBuildingVariant );
		}
		if ( unlockWorkshopSlot != null ) {
			_output.Write( 79, unlockWorkshopSlot );
		}
		if ( updateAllianceSettings != null ) {
			_output.Write( 80, updateAllianceSettings );
		}
		if ( updateDisabledNotifications != null ) {
			_output.Write( 81, updateDisabledNotifications );
		}
		if ( updatePreviousBattleSetup != null ) {
			_output.Write( 82, updatePreviousBattleSetup );
		}
		if ( updatePushNotificationTimes != null ) {
			_output.Write( 83, updatePushNotificationTimes );
		}
		if ( updateRateGame != null ) {
			_output.Write( 84, updateRateGame );
		}
		if ( updateRoosters != null ) {
			_output.Write( 85, updateRoosters );
		}
		if ( updateSwitches != null ) {
			_output.Write( 86, updateSwitches );
		}
		if ( upgradeBuilding != null ) {
			_output.Write( 87, upgradeBuilding );
		}
		if ( upgradeTechnique != null ) {
			_output.Write( 88, upgradeTechnique );
		}
		if ( upgradeTroop != null ) {
			_output.Write( 89, upgradeTroop );
		}
		if ( upgradeTroopStage != null ) {
			_output.Write( 90, upgradeTroopStage );
		}
		// Key 91 is the last field written. A field added under a new key needs both a branch here
		// and a case in ReadKey. Without the case, the field is sent but skipped on reading.
		// Without the branch, it can be read but is never sent.
		if ( visitPlayer != null ) {
			_output.Write( 91, visitPlayer );
		}
	}
}
}
