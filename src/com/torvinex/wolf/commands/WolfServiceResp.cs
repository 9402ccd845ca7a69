/*
 * Holds one batch reply's header (id, type, status, error code and message) and a set of optional
 * response objects, and converts it to and from the keyed format of the raksha ProtoItem base.
 * ReadKey fills one field per key it is given, and Write emits the keys in ascending order, so the
 * two methods must keep the same key-to-field table. Write leaves out any field that equals the
 * value in its DefaultValue attribute, so a decoded object keeps its initial value for every field
 * the sender left at its default.
 */
using System.ComponentModel;
using raksha;

namespace com.torvinex.wolf.commands {
/// <summary>
/// One reply of a batch (BatchResp.responses), carrying the id of the request it answers. At most
/// the field of that request's kind is set. Keys 1 to 5 are the header and the response fields
/// follow from key 6 in declaration order.
/// </summary>
public class WolfServiceResp : ProtoItem {

	/// <summary>
	/// Write always sends key 1, even when the id is 0, because this field has no default to skip.
	/// </summary>
	public int id;

	/// <summary>
	/// Write leaves out key 2 while this equals UnknownReqRepType, the same value this attribute
	/// names, so the two must be changed together.
	/// </summary>
	[DefaultValue(ReqRepType.UnknownReqRepType)]
	public ReqRepType type;

	/// <summary>
	/// This field has no DefaultValue, and key 3 is written unconditionally, so the receiver always
	/// gets an explicit status.
	/// </summary>
	public RespStatus status;

	/// <summary>
	/// Key 4 is sent only when the code is nonzero, so a reader that sees no key 4 keeps the 0 that
	/// an int field starts with.
	/// </summary>
	[DefaultValue(0)]
	public int errorCode;

	/// <summary>
	/// This starts as an empty string so it is not null when key 5 never arrives; Write's
	/// IsNullOrEmpty check also copes with a caller assigning null.
	/// </summary>
	[DefaultValue("")]
	public string errorMessage = string.Empty;

	/// <summary>
	/// Each response field from here on is written only when it is non-null. Nothing in this class
	/// stops several of them being set at once; Write then emits every one of them in key order.
	/// </summary>
	[DefaultValue(null)]
	public RespAbdicate abdicate = null;

	[DefaultValue(null)]
	public RespAlliancePointsEventLeaderboard alliancePointsEventLeaderboard = null;

	[DefaultValue(null)]
	public RespAttackContestNode attackContestNode = null;

	[DefaultValue(null)]
	public RespChangeRole changeRole = null;

	[DefaultValue(null)]
	public RespClaimMembership claimMembership = null;

	[DefaultValue(null)]
	public RespConsumeInventoryChest consumeInventoryChest = null;

	[DefaultValue(null)]
	public RespConsumePurchase consumePurchase = null;

	[DefaultValue(null)]
	public RespPointsEventContributionLeaderboard contributionLeaderboard = null;

	[DefaultValue(null)]
	public RespCreateAlliance createAlliance = null;

	[DefaultValue(null)]
	public RespFindAlliance findAlliance = null;

	[DefaultValue(null)]
	public RespFindPlayerToAttack findPlayerToAttack = null;

	[DefaultValue(null)]
	public RespGetAllianceMembers getAllianceMembers = null;

	[DefaultValue(null)]
	public RespGetAllianceProjects getAllianceProjects = null;

	[DefaultValue(null)]
	public RespGetAllianceRecommendations getAllianceRecommendations = null;

	[DefaultValue(null)]
	public RespKickMember kickMember = null;

	[DefaultValue(null)]
	public RespLeaderboard leaderboard = null;

	[DefaultValue(null)]
	public RespLeaderboardDashboard leaderboardDashboard = null;

	[DefaultValue(null)]
	public RespOnlineStatus onlineStatus = null;

	[DefaultValue(null)]
	public RespRedeemPromoCode redeemPromoCode = null;

	[DefaultValue(null)]
	public RespReplay replay = null;

	[DefaultValue(null)]
	public RespRequestMembership requestMembership = null;

	[DefaultValue(null)]
	public RespPreSync respPreSync = null;

	[DefaultValue(null)]
	public RespSync respSync = null;

	[DefaultValue(null)]
	public RespScoutWarRival scoutWarRival = null;

	[DefaultValue(null)]
	public RespStartEliteMode startEliteMode = null;

	[DefaultValue(null)]
	public RespStartKingdomLeague startKingdomLeague = null;

	[DefaultValue(null)]
	public RespStartPersonalTournament startPersonalTournament = null;

	[DefaultValue(null)]
	public RespVisitPlayer visitPlayer = null;

	/// <summary>
	/// Handles one key and its value. Keys 1 to 5 read primitives, and keys 6 to 33 read a nested
	/// object of the field's own type through ReadObject. Every case assigns its field, so when a
	/// key appears twice the later value wins.
	/// </summary>
	protected override void ReadKey ( int _key, ProtoInput _input ) {
		switch ( _key ) {
		case 1:
			id = ( _input.ReadInt() );
			break;
		case 2:
			// The uint is cast without a range check, so a type number that ReqRepType does not
			// define is stored as it is rather than rejected.
			type = (ReqRepType)_input.ReadUint();
			break;
		case 3:
			status = (RespStatus)_input.ReadUint();
			break;
		case 4:
			errorCode = ( _input.ReadInt() );
			break;
		case 5:
			errorMessage = ( _input.ReadString() );
			break;
		case 6:
			// From here on each key must map to the same field as the matching Write call, or a
			// round trip would put the data in the wrong field.
			abdicate = (RespAbdicate)_input.ReadObject ( typeof (RespAbdicate) );
			break;
		case 7:
			alliancePointsEventLeaderboard = (RespAlliancePointsEventLeaderboard)_input.ReadObject ( typeof (RespAlliancePointsEventLeaderboard) );
			break;
		case 8:
			attackContestNode = (RespAttackContestNode)_input.ReadObject ( typeof (RespAttackContestNode) );
			break;
		case 9:
			changeRole = (RespChangeRole)_input.ReadObject ( typeof (RespChangeRole) );
			break;
		case 10:
			claimMembership = (RespClaimMembership)_input.ReadObject ( typeof (RespClaimMembership) );
			break;
		case 11:
			consumeInventoryChest = (RespConsumeInventoryChest)_input.ReadObject ( typeof (RespConsumeInventoryChest) );
			break;
		case 12:
			consumePurchase = (RespConsumePurchase)_input.ReadObject ( typeof (RespConsumePurchase) );
			break;
		case 13:
			contributionLeaderboard = (RespPointsEventContributionLeaderboard)_input.ReadObject ( typeof (RespPointsEventContributionLeaderboard) );
			break;
		case 14:
			createAlliance = (RespCreateAlliance)_input.ReadObject ( typeof (RespCreateAlliance) );
			break;
		case 15:
			findAlliance = (RespFindAlliance)_input.ReadObject ( typeof (RespFindAlliance) );
			break;
		case 16:
			findPlayerToAttack = (RespFindPlayerToAttack)_input.ReadObject ( typeof (RespFindPlayerToAttack) );
			break;
		case 17:
			getAllianceMembers = (RespGetAllianceMembers)_input.ReadObject ( typeof (RespGetAllianceMembers) );
			break;
		case 18:
			getAllianceProjects = (RespGetAllianceProjects)_input.ReadObject ( typeof (RespGetAllianceProjects) );
			break;
		case 19:
			getAllianceRecommendations = (RespGetAllianceRecommendations)_input.ReadObject ( typeof (RespGetAllianceRecommendations) );
			break;
		case 20:
			kickMember = (RespKickMember)_input.ReadObject ( typeof (RespKickMember) );
			break;
		case 21:
			leaderboard = (RespLeaderboard)_input.ReadObject ( typeof (RespLeaderboard) );
			break;
		case 22:
			leaderboardDashboard = (RespLeaderboardDashboard)_input.ReadObject ( typeof (RespLeaderboardDashboard) );
			break;
		case 23:
			onlineStatus = (RespOnlineStatus)_input.ReadObject ( typeof (RespOnlineStatus) );
			break;
		case 24:
			redeemPromoCode = (RespRedeemPromoCode)_input.ReadObject ( typeof (RespRedeemPromoCode) );
			break;
		case 25:
			replay = (RespReplay)_input.ReadObject ( typeof (RespReplay) );
			break;
		case 26:
			requestMembership = (RespRequestMembership)_input.ReadObject ( typeof (RespRequestMembership) );
			break;
		case 27:
			respPreSync = (RespPreSync)_input.ReadObject ( typeof (RespPreSync) );
			break;
		case 28:
			respSync = (RespSync)_input.ReadObject ( typeof (RespSync) );
			break;
		case 29:
			scoutWarRival = (RespScoutWarRival)_input.ReadObject ( typeof (RespScoutWarRival) );
			break;
		case 30:
			startEliteMode = (RespStartEliteMode)_input.ReadObject ( typeof (RespStartEliteMode) );
			break;
		case 31:
			startKingdomLeague = (RespStartKingdomLeague)_input.ReadObject ( typeof (RespStartKingdomLeague) );
			break;
		case 32:
			startPersonalTournament = (RespStartPersonalTournament)_input.ReadObject ( typeof (RespStartPersonalTournament) );
			break;
		case 33:
			visitPlayer = (RespVisitPlayer)_input.ReadObject ( typeof (RespVisitPlayer) );
			break;
		default:
			// A key outside 1 to 33 is skipped instead of failing, so input carrying extra keys
			// can still be read.
			_input.Skip();
			break;
		}
	}

	/// <summary>
	/// Emits keys in ascending order from 1 to 33. Example: id 7, type UnknownReqRepType, errorCode
	/// 0, an empty message and only respSync set produces key 1, key 3 and key 28 and nothing else.
	/// </summary>
	public override void Write ( ProtoOutput _output ) {
		_output.Write( 1, id );
		if ( type != ReqRepType.UnknownReqRepType ) {
			_output.Write( 2, (uint)type );
		}
		_output.Write( 3, (uint)status );
		if ( errorCode != 0 ) {
			_output.Write( 4, errorCode );
		}
		// Null and empty both skip key 5, so the receiver cannot tell an empty message from a
		// missing one.
		if ( !string.IsNullOrEmpty( errorMessage ) ) {
			_output.Write( 5, errorMessage );
		}
		if ( abdicate != null ) {
			_output.Write( 6, abdicate );
		}
		if ( alliancePointsEventLeaderboard != null ) {
			_output.Write( 7, alliancePointsEventLeaderboard );
		}
		if ( attackContestNode != null ) {
			_output.Write( 8, attackContestNode );
		}
		if ( changeRole != null ) {
			_output.Write( 9, changeRole );
		}
		if ( claimMembership != null ) {
			_output.Write( 10, claimMembership );
		}
		if ( consumeInventoryChest != null ) {
			_output.Write( 11, consumeInventoryChest );
		}
		if ( consumePurchase != null ) {
			_output.Write( 12, consumePurchase );
		}
		if ( contributionLeaderboard != null ) {
			_output.Write( 13, contributionLeaderboard );
		}
		if ( createAlliance != null ) {
			_output.Write( 14, createAlliance );
		}
		if ( findAlliance != null ) {
			_output.Write( 15, findAlliance );
		}
		if ( findPlayerToAttack != null ) {
			_output.Write( 16, findPlayerToAttack );
		}
		if ( getAllianceMembers != null ) {
			_output.Write( 17, getAllianceMembers );
		}
		if ( getAllianceProjects != null ) {
			_output.Write( 18, getAllianceProjects );
		}
		if ( getAllianceRecommendations != null ) {
			_output.Write( 19, getAllianceRecommendations );
		}
		if ( kickMember != null ) {
			_output.Write( 20, kickMember );
		}
		if ( leaderboard != null ) {
			_output.Write( 21, leaderboard );
		}
		if ( leaderboardDashboard != null ) {
			_output.Write( 22, leaderboardDashboard );
		}
		if ( onlineStatus != null ) {
			_output.Write( 23, onlineStatus );
		}
		if ( redeemPromoCode != null ) {
			_output.Write( 24, redeemPromoCode );
		}
		if ( replay != null ) {
			_output.Write( 25, replay );
		}
		if ( requestMembership != null ) {
			_output.Write( 26, requestMembership );
		}
		if ( respPreSync != null ) {
			_output.Write( 27, respPreSync );
		}
		if ( respSync != null ) {
			_output.Write( 28, respSync );
		}
		if ( scoutWarRival != null ) {
			_output.Write( 29, scoutWarRival );
		}
		if ( startEliteMode != null ) {
			_output.Write( 30, startEliteMode );
		}
		if ( startKingdomLeague != null ) {
			_output.Write( 31, startKingdomLeague );
		}
		if ( startPersonalTournament != null ) {
			_output.Write( 32, startPersonalTournament );
		}
		// Key 33 is the last key. Adding a response field needs a new key here, a matching case in
		// ReadKey and a field with DefaultValue(null).
		if ( visitPlayer != null ) {
			_output.Write( 33, visitPlayer );
		}
	}
}
}
