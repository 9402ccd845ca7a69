using System.ComponentModel;
using raksha;

namespace com.torvinex.wolf.commands {
/// <summary>
/// One request of a batch (BatchReq.requests). id pairs it with its WolfServiceResp; each command
/// sets the one field of its request kind, and some also set type. Keys 1 and 2 are the header and
/// the request fields follow from key 3 in declaration order.
/// </summary>
public class WolfServiceReq : ProtoItem {

	public int id;

	[DefaultValue(ReqRepType.UnknownReqRepType)]
	public ReqRepType type;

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
	public ReqClaimTutorialGift claimTutorialGift = null;

	[DefaultValue(null)]
	public ReqCompleteQuest completeQuest = null;

	[DefaultValue(null)]
	public ReqConfirmFaction confirmFaction = null;

	[DefaultValue(null)]
	public ReqConsumeInventory consumeInventory = null;

	[DefaultValue(null)]
	public ReqConsumePurchase consumePurchase = null;

	[DefaultValue(null)]
	public ReqContributeToAllianceProject contributeToAllianceProject = null;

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

	[DefaultValue(null)]
	public ReqNameVillage reqNameVillage = null;

	[DefaultValue(null)]
	public ReqPreSync reqPreSync = null;

	[DefaultValue(null)]
	public ReqSaveBattle reqSaveBattle = null;

	[DefaultValue(null)]
	public ReqSync reqSync = null;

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

	[DefaultValue(null)]
	public ReqVisitPlayer visitPlayer = null;

	protected override void ReadKey ( int _key, ProtoInput _input ) {
		switch ( _key ) {
		case 1:
			id = ( _input.ReadInt() );
			break;
		case 2:
			type = (ReqRepType)_input.ReadUint();
			break;
		case 3:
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
			buyResource = (ReqBuyResource)_input.ReadObject ( typeof (ReqBuyResource) );
			break;
		case 10:
			cancelMembership = (ReqCancelMembership)_input.ReadObject ( typeof (ReqCancelMembership) );
			break;
		case 11:
			changeRole = (ReqChangeRole)_input.ReadObject ( typeof (ReqChangeRole) );
			break;
		case 12:
			chargeBuilding = (ReqChargeBuilding)_input.ReadObject ( typeof (ReqChargeBuilding) );
			break;
		case 13:
			claimMembership = (ReqClaimMembership)_input.ReadObject ( typeof (ReqClaimMembership) );
			break;
		case 14:
			claimTutorialGift = (ReqClaimTutorialGift)_input.ReadObject ( typeof (ReqClaimTutorialGift) );
			break;
		case 15:
			completeQuest = (ReqCompleteQuest)_input.ReadObject ( typeof (ReqCompleteQuest) );
			break;
		case 16:
			confirmFaction = (ReqConfirmFaction)_input.ReadObject ( typeof (ReqConfirmFaction) );
			break;
		case 17:
			consumeInventory = (ReqConsumeInventory)_input.ReadObject ( typeof (ReqConsumeInventory) );
			break;
		case 18:
			consumePurchase = (ReqConsumePurchase)_input.ReadObject ( typeof (ReqConsumePurchase) );
			break;
		case 19:
			contributeToAllianceProject = (ReqContributeToAllianceProject)_input.ReadObject ( typeof (ReqContributeToAllianceProject) );
			break;
		case 20:
			contributionLeaderboard = (ReqPointsEventContributionLeaderboard)_input.ReadObject ( typeof (ReqPointsEventContributionLeaderboard) );
			break;
		case 21:
			createAlliance = (ReqCreateAlliance)_input.ReadObject ( typeof (ReqCreateAlliance) );
			break;
		case 22:
			editVillage = (ReqEditVillage)_input.ReadObject ( typeof (ReqEditVillage) );
			break;
		case 23:
			findAlliance = (ReqFindAlliance)_input.ReadObject ( typeof (ReqFindAlliance) );
			break;
		case 24:
			findPlayerToAttack = (ReqFindPlayerToAttack)_input.ReadObject ( typeof (ReqFindPlayerToAttack) );
			break;
		case 25:
			finishBuilding = (ReqFinishBuilding)_input.ReadObject ( typeof (ReqFinishBuilding) );
			break;
		case 26:
			finishTroopStage = (ReqFinishTroopStage)_input.ReadObject ( typeof (ReqFinishTroopStage) );
			break;
		case 27:
			freeTopup = (ReqFreeTopup)_input.ReadObject ( typeof (ReqFreeTopup) );
			break;
		case 28:
			getAllianceMembers = (ReqGetAllianceMembers)_input.ReadObject ( typeof (ReqGetAllianceMembers) );
			break;
		case 29:
			getAllianceProjects = (ReqGetAllianceProjects)_input.ReadObject ( typeof (ReqGetAllianceProjects) );
			break;
		case 30:
			getAllianceRecommendations = (ReqGetAllianceRecommendations)_input.ReadObject ( typeof (ReqGetAllianceRecommendations) );
			break;
		case 31:
			getChat = (ReqGetChat)_input.ReadObject ( typeof (ReqGetChat) );
			break;
		case 32:
			getWarProgress = (ReqGetWarProgress)_input.ReadObject ( typeof (ReqGetWarProgress) );
			break;
		case 33:
			harvestResource = (ReqHarvestResource)_input.ReadObject ( typeof (ReqHarvestResource) );
			break;
		case 34:
			harvestStones = (ReqHarvestStones)_input.ReadObject ( typeof (ReqHarvestStones) );
			break;
		case 35:
			kickMember = (ReqKickMember)_input.ReadObject ( typeof (ReqKickMember) );
			break;
		case 36:
			leaderboard = (ReqLeaderboard)_input.ReadObject ( typeof (ReqLeaderboard) );
			break;
		case 37:
			leaderboardDashboard = (ReqLeaderboardDashboard)_input.ReadObject ( typeof (ReqLeaderboardDashboard) );
			break;
		case 38:
			leaveAlliance = (ReqLeaveAlliance)_input.ReadObject ( typeof (ReqLeaveAlliance) );
			break;
		case 39:
			nudgeContest = (ReqNudgeContest)_input.ReadObject ( typeof (ReqNudgeContest) );
			break;
		case 40:
			onlineStatus = (ReqOnlineStatus)_input.ReadObject ( typeof (ReqOnlineStatus) );
			break;
		case 41:
			payForBattle = (ReqPayForBattle)_input.ReadObject ( typeof (ReqPayForBattle) );
			break;
		case 42:
			payToSkipBuilding = (ReqPayToSkipBuilding)_input.ReadObject ( typeof (ReqPayToSkipBuilding) );
			break;
		case 43:
			payToSkipContest = (ReqPayToSkipContest)_input.ReadObject ( typeof (ReqPayToSkipContest) );
			break;
		case 44:
			payToSkipProjectDonation = (ReqPayToSkipProjectDonation)_input.ReadObject ( typeof (ReqPayToSkipProjectDonation) );
			break;
		case 45:
			payToSkipTroopReturnTime = (ReqPayToSkipTroopReturnTime)_input.ReadObject ( typeof (ReqPayToSkipTroopReturnTime) );
			break;
		case 46:
			payToSkipTroopStage = (ReqPayToSkipTroopStage)_input.ReadObject ( typeof (ReqPayToSkipTroopStage) );
			break;
		case 47:
			playerLevelUp = (ReqPlayerLevelUp)_input.ReadObject ( typeof (ReqPlayerLevelUp) );
			break;
		case 48:
			poll = (ReqPoll)_input.ReadObject ( typeof (ReqPoll) );
			break;
		case 49:
			reconcileAttacks = (ReqReconcileAttacks)_input.ReadObject ( typeof (ReqReconcileAttacks) );
			break;
		case 50:
			reconcileEliteStage = (ReqReconcileEliteStage)_input.ReadObject ( typeof (ReqReconcileEliteStage) );
			break;
		case 51:
			recordOngoingBattleInput = (ReqRecordOngoingBattleInput)_input.ReadObject ( typeof (ReqRecordOngoingBattleInput) );
			break;
		case 52:
			recordOngoingBattleStart = (ReqRecordOngoingBattleStart)_input.ReadObject ( typeof (ReqRecordOngoingBattleStart) );
			break;
		case 53:
			redeemPromoCode = (ReqRedeemPromoCode)_input.ReadObject ( typeof (ReqRedeemPromoCode) );
			break;
		case 54:
			registerDevice = (ReqRegisterDevice)_input.ReadObject ( typeof (ReqRegisterDevice) );
			break;
		case 55:
			replay = (ReqReplay)_input.ReadObject ( typeof (ReqReplay) );
			break;
		case 56:
			reportOffence = (ReqReportOffence)_input.ReadObject ( typeof (ReqReportOffence) );
			break;
		case 57:
			reqNameVillage = (ReqNameVillage)_input.ReadObject ( typeof (ReqNameVillage) );
			break;
		case 58:
			reqPreSync = (ReqPreSync)_input.ReadObject ( typeof (ReqPreSync) );
			break;
		case 59:
			reqSaveBattle = (ReqSaveBattle)_input.ReadObject ( typeof (ReqSaveBattle) );
			break;
		case 60:
			reqSync = (ReqSync)_input.ReadObject ( typeof (ReqSync) );
			break;
		case 61:
			requestMembership = (ReqRequestMembership)_input.ReadObject ( typeof (ReqRequestMembership) );
			break;
		case 62:
			saveCampaignBattle = (ReqSaveCampaignBattle)_input.ReadObject ( typeof (ReqSaveCampaignBattle) );
			break;
		case 63:
			scoutWarRival = (ReqScoutWarRival)_input.ReadObject ( typeof (ReqScoutWarRival) );
			break;
		case 64:
			selectFaction = (ReqSelectFaction)_input.ReadObject ( typeof (ReqSelectFaction) );
			break;
		case 65:
			sendChat = (ReqSendChat)_input.ReadObject ( typeof (ReqSendChat) );
			break;
		case 66:
			setAllianceFlag = (ReqSetAllianceFlag)_input.ReadObject ( typeof (ReqSetAllianceFlag) );
			break;
		case 67:
			setInAppPurchaseTimelines = (ReqSetInAppPurchaseTimelines)_input.ReadObject ( typeof (ReqSetInAppPurchaseTimelines) );
			break;
		case 68:
			setPersonalFlag = (ReqSetPersonalFlag)_input.ReadObject ( typeof (ReqSetPersonalFlag) );
			break;
		case 69:
			startCampaignBattle = (ReqStartCampaignBattle)_input.ReadObject ( typeof (ReqStartCampaignBattle) );
			break;
		case 70:
			startEliteMode = (ReqStartEliteMode)_input.ReadObject ( typeof (ReqStartEliteMode) );
			break;
		case 71:
			startKingdomLeague = (ReqStartKingdomLeague)_input.ReadObject ( typeof (ReqStartKingdomLeague) );
			break;
		case 72:
			startPersonalTournament = (ReqStartPersonalTournament)_input.ReadObject ( typeof (ReqStartPersonalTournament) );
			break;
		case 73:
			startPurchase = (ReqStartPurchase)_input.ReadObject ( typeof (ReqStartPurchase) );
			break;
		case 74:
			switchBuildingVariant = (ReqSwitchBuildingVariant)_input.ReadObject ( typeof (ReqSwitchBuildingVariant) );
			break;
		case 75:
			unlockWorkshopSlot = (ReqUnlockWorkshopSlot)_input.ReadObject ( typeof (ReqUnlockWorkshopSlot) );
			break;
		case 76:
			updateAllianceSettings = (ReqUpdateAllianceSettings)_input.ReadObject ( typeof (ReqUpdateAllianceSettings) );
			break;
		case 77:
			updateDisabledNotifications = (ReqUpdateDisabledNotifications)_input.ReadObject ( typeof (ReqUpdateDisabledNotifications) );
			break;
		case 78:
			updatePreviousBattleSetup = (ReqUpdatePreviousBattleSetup)_input.ReadObject ( typeof (ReqUpdatePreviousBattleSetup) );
			break;
		case 79:
			updatePushNotificationTimes = (ReqUpdatePushNotificationTimes)_input.ReadObject ( typeof (ReqUpdatePushNotificationTimes) );
			break;
		case 80:
			updateRateGame = (ReqUpdateRateGame)_input.ReadObject ( typeof (ReqUpdateRateGame) );
			break;
		case 81:
			updateRoosters = (ReqUpdateRoosters)_input.ReadObject ( typeof (ReqUpdateRoosters) );
			break;
		case 82:
			updateSwitches = (ReqUpdateSwitches)_input.ReadObject ( typeof (ReqUpdateSwitches) );
			break;
		case 83:
			upgradeBuilding = (ReqUpgradeBuilding)_input.ReadObject ( typeof (ReqUpgradeBuilding) );
			break;
		case 84:
			upgradeTechnique = (ReqUpgradeTechnique)_input.ReadObject ( typeof (ReqUpgradeTechnique) );
			break;
		case 85:
			upgradeTroop = (ReqUpgradeTroop)_input.ReadObject ( typeof (ReqUpgradeTroop) );
			break;
		case 86:
			upgradeTroopStage = (ReqUpgradeTroopStage)_input.ReadObject ( typeof (ReqUpgradeTroopStage) );
			break;
		case 87:
			visitPlayer = (ReqVisitPlayer)_input.ReadObject ( typeof (ReqVisitPlayer) );
			break;
		default:
			_input.Skip();
			break;
		}
	}

	public override void Write ( ProtoOutput _output ) {
		// id is always written, so that the reply can be paired with its request.
		_output.Write( 1, id );
		if ( type != ReqRepType.UnknownReqRepType ) {
			_output.Write( 2, (uint)type );
		}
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
		if ( buyResource != null ) {
			_output.Write( 9, buyResource );
		}
		if ( cancelMembership != null ) {
			_output.Write( 10, cancelMembership );
		}
		if ( changeRole != null ) {
			_output.Write( 11, changeRole );
		}
		if ( chargeBuilding != null ) {
			_output.Write( 12, chargeBuilding );
		}
		if ( claimMembership != null ) {
			_output.Write( 13, claimMembership );
		}
		if ( claimTutorialGift != null ) {
			_output.Write( 14, claimTutorialGift );
		}
		if ( completeQuest != null ) {
			_output.Write( 15, completeQuest );
		}
		if ( confirmFaction != null ) {
			_output.Write( 16, confirmFaction );
		}
		if ( consumeInventory != null ) {
			_output.Write( 17, consumeInventory );
		}
		if ( consumePurchase != null ) {
			_output.Write( 18, consumePurchase );
		}
		if ( contributeToAllianceProject != null ) {
			_output.Write( 19, contributeToAllianceProject );
		}
		if ( contributionLeaderboard != null ) {
			_output.Write( 20, contributionLeaderboard );
		}
		if ( createAlliance != null ) {
			_output.Write( 21, createAlliance );
		}
		if ( editVillage != null ) {
			_output.Write( 22, editVillage );
		}
		if ( findAlliance != null ) {
			_output.Write( 23, findAlliance );
		}
		if ( findPlayerToAttack != null ) {
			_output.Write( 24, findPlayerToAttack );
		}
		if ( finishBuilding != null ) {
			_output.Write( 25, finishBuilding );
		}
		if ( finishTroopStage != null ) {
			_output.Write( 26, finishTroopStage );
		}
		if ( freeTopup != null ) {
			_output.Write( 27, freeTopup );
		}
		if ( getAllianceMembers != null ) {
			_output.Write( 28, getAllianceMembers );
		}
		if ( getAllianceProjects != null ) {
			_output.Write( 29, getAllianceProjects );
		}
		if ( getAllianceRecommendations != null ) {
			_output.Write( 30, getAllianceRecommendations );
		}
		if ( getChat != null ) {
			_output.Write( 31, getChat );
		}
		if ( getWarProgress != null ) {
			_output.Write( 32, getWarProgress );
		}
		if ( harvestResource != null ) {
			_output.Write( 33, harvestResource );
		}
		if ( harvestStones != null ) {
			_output.Write( 34, harvestStones );
		}
		if ( kickMember != null ) {
			_output.Write( 35, kickMember );
		}
		if ( leaderboard != null ) {
			_output.Write( 36, leaderboard );
		}
		if ( leaderboardDashboard != null ) {
			_output.Write( 37, leaderboardDashboard );
		}
		if ( leaveAlliance != null ) {
			_output.Write( 38, leaveAlliance );
		}
		if ( nudgeContest != null ) {
			_output.Write( 39, nudgeContest );
		}
		if ( onlineStatus != null ) {
			_output.Write( 40, onlineStatus );
		}
		if ( payForBattle != null ) {
			_output.Write( 41, payForBattle );
		}
		if ( payToSkipBuilding != null ) {
			_output.Write( 42, payToSkipBuilding );
		}
		if ( payToSkipContest != null ) {
			_output.Write( 43, payToSkipContest );
		}
		if ( payToSkipProjectDonation != null ) {
			_output.Write( 44, payToSkipProjectDonation );
		}
		if ( payToSkipTroopReturnTime != null ) {
			_output.Write( 45, payToSkipTroopReturnTime );
		}
		if ( payToSkipTroopStage != null ) {
			_output.Write( 46, payToSkipTroopStage );
		}
		if ( playerLevelUp != null ) {
			_output.Write( 47, playerLevelUp );
		}
		if ( poll != null ) {
			_output.Write( 48, poll );
		}
		if ( reconcileAttacks != null ) {
			_output.Write( 49, reconcileAttacks );
		}
		if ( reconcileEliteStage != null ) {
			_output.Write( 50, reconcileEliteStage );
		}
		if ( recordOngoingBattleInput != null ) {
			_output.Write( 51, recordOngoingBattleInput );
		}
		if ( recordOngoingBattleStart != null ) {
			_output.Write( 52, recordOngoingBattleStart );
		}
		if ( redeemPromoCode != null ) {
			_output.Write( 53, redeemPromoCode );
		}
		if ( registerDevice != null ) {
			_output.Write( 54, registerDevice );
		}
		if ( replay != null ) {
			_output.Write( 55, replay );
		}
		if ( reportOffence != null ) {
			_output.Write( 56, reportOffence );
		}
		if ( reqNameVillage != null ) {
			_output.Write( 57, reqNameVillage );
		}
		if ( reqPreSync != null ) {
			_output.Write( 58, reqPreSync );
		}
		if ( reqSaveBattle != null ) {
			_output.Write( 59, reqSaveBattle );
		}
		if ( reqSync != null ) {
			_output.Write( 60, reqSync );
		}
		if ( requestMembership != null ) {
			_output.Write( 61, requestMembership );
		}
		if ( saveCampaignBattle != null ) {
			_output.Write( 62, saveCampaignBattle );
		}
		if ( scoutWarRival != null ) {
			_output.Write( 63, scoutWarRival );
		}
		if ( selectFaction != null ) {
			_output.Write( 64, selectFaction );
		}
		if ( sendChat != null ) {
			_output.Write( 65, sendChat );
		}
		if ( setAllianceFlag != null ) {
			_output.Write( 66, setAllianceFlag );
		}
		if ( setInAppPurchaseTimelines != null ) {
			_output.Write( 67, setInAppPurchaseTimelines );
		}
		if ( setPersonalFlag != null ) {
			_output.Write( 68, setPersonalFlag );
		}
		if ( startCampaignBattle != null ) {
			_output.Write( 69, startCampaignBattle );
		}
		if ( startEliteMode != null ) {
			_output.Write( 70, startEliteMode );
		}
		if ( startKingdomLeague != null ) {
			_output.Write( 71, startKingdomLeague );
		}
		if ( startPersonalTournament != null ) {
			_output.Write( 72, startPersonalTournament );
		}
		if ( startPurchase != null ) {
			_output.Write( 73, startPurchase );
		}
		if ( switchBuildingVariant != null ) {
			_output.Write( 74, switchBuildingVariant );
		}
		if ( unlockWorkshopSlot != null ) {
			_output.Write( 75, unlockWorkshopSlot );
		}
		if ( updateAllianceSettings != null ) {
			_output.Write( 76, updateAllianceSettings );
		}
		if ( updateDisabledNotifications != null ) {
			_output.Write( 77, updateDisabledNotifications );
		}
		if ( updatePreviousBattleSetup != null ) {
			_output.Write( 78, updatePreviousBattleSetup );
		}
		if ( updatePushNotificationTimes != null ) {
			_output.Write( 79, updatePushNotificationTimes );
		}
		if ( updateRateGame != null ) {
			_output.Write( 80, updateRateGame );
		}
		if ( updateRoosters != null ) {
			_output.Write( 81, updateRoosters );
		}
		if ( updateSwitches != null ) {
			_output.Write( 82, updateSwitches );
		}
		if ( upgradeBuilding != null ) {
			_output.Write( 83, upgradeBuilding );
		}
		if ( upgradeTechnique != null ) {
			_output.Write( 84, upgradeTechnique );
		}
		if ( upgradeTroop != null ) {
			_output.Write( 85, upgradeTroop );
		}
		if ( upgradeTroopStage != null ) {
			_output.Write( 86, upgradeTroopStage );
		}
		if ( visitPlayer != null ) {
			_output.Write( 87, visitPlayer );
		}
	}
}
}
