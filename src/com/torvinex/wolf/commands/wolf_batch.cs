/*
 * Defines message types for a keyed stream through ProtoItem, each mapping small integer keys to
 * fields in both directions. Reading goes through ReadKey, which receives one key with the input,
 * stores the value in the matching field and skips the value of any key it does not handle, so
 * fields missing from the input keep their initial values. Write emits fields in key order and,
 * for most fields, leaves out a value equal to the field's initial value, which a reader starting
 * from the same initial values restores. BatchReq and BatchResp wrap arrays of service requests
 * and responses and nest other items such as handshakes, notifications and live config.
 */
using com.torvinex.wolf.config;
using com.torvinex.wolf.liveconfig;
using raksha;
using System.ComponentModel;

namespace com.torvinex.wolf.commands {
/// <summary>
/// Each field here is written only when it differs from its initial value of 0 or empty, so an
/// instance with all defaults writes no keys at all.
/// </summary>
public class AllianceLeagueChangeTO : ProtoItem {
	
	/// <summary>
	/// DefaultValue is metadata only and does not set the field. The starting values come from the
	/// initializers, and Write's skip conditions use the same values.
	/// </summary>
	[DefaultValue(0)]
	public int newLeague;

	[DefaultValue(0)]
	public int previousLeague;
	
	[DefaultValue(0)]
	public int newLeagueProgress;

	[DefaultValue(0)]
	public int previousLeagueProgress;

	[DefaultValue("")]
	public string contestId = string.Empty;
	
	protected override void ReadKey ( int _key, ProtoInput _input ) {
		switch ( _key ) {
		case 1:
			newLeague = ( _input.ReadInt() );
			break;
		case 2:
			previousLeague = ( _input.ReadInt() );
			break;
		case 3:
			newLeagueProgress = ( _input.ReadInt() );
			break;
		case 4:
			previousLeagueProgress = ( _input.ReadInt() );
			break;
		case 5:
			contestId = ( _input.ReadString() );
			break;
		// Unknown keys are skipped rather than rejected, so input with fields this class does not
		// declare still reads.
		default:
			_input.Skip();
			break;
		}
	}

	public override void Write ( ProtoOutput _output ) {
		if ( newLeague != 0 ) {
			_output.Write( 1, newLeague );
		}
		if ( previousLeague != 0 ) {
			_output.Write( 2, previousLeague );
		}
		if ( newLeagueProgress != 0 ) {
			_output.Write( 3, newLeagueProgress );
		}
		if ( previousLeagueProgress != 0 ) {
			_output.Write( 4, previousLeagueProgress );
		}
		if ( !string.IsNullOrEmpty( contestId ) ) {
			_output.Write( 5, contestId );
		}
	}
}

/// <summary>
/// Unlike most types here, the first four fields have no DefaultValue and are written even when 0
/// or empty. Only playerName is left out when empty.
/// </summary>
public class AllianceProjectDonationNotifcationTO : ProtoItem {
	
	public int playerDonated;

	public int totalDonated;

	public string projectTemplateId = string.Empty;

	public string clide = string.Empty;

	[DefaultValue("")]
	public string playerName = string.Empty;
	
	/// <summary>
	/// Keys do not follow declaration order: key 1 is projectTemplateId and key 3 is clide.
	/// Renumbering a case has to be matched in Write.
	/// </summary>
	protected override void ReadKey ( int _key, ProtoInput _input ) {
		switch ( _key ) {
		case 1:
			projectTemplateId = ( _input.ReadString() );
			break;
		case 2:
			playerDonated = ( _input.ReadInt() );
			break;
		case 3:
			clide = ( _input.ReadString() );
			break;
		case 4:
			totalDonated = ( _input.ReadInt() );
			break;
		case 5:
			playerName = ( _input.ReadString() );
			break;
		default:
			_input.Skip();
			break;
		}
	}

	public override void Write ( ProtoOutput _output ) {
		_output.Write( 1, projectTemplateId );
		_output.Write( 2, playerDonated );
		_output.Write( 3, clide );
		_output.Write( 4, totalDonated );
		if ( !string.IsNullOrEmpty( playerName ) ) {
			_output.Write( 5, playerName );
		}
	}
}

/// <summary>
/// The request envelope holds client state, version strings, handshakes and, at key 20, the array
/// of service requests. id and contestId are written without any default check.
/// </summary>
public class BatchReq : ProtoItem {
	
	[DefaultValue(0L)]
	public long timestamp;

	public int id;

	[DefaultValue(0L)]
	public long lastNotificationsTime;

	[DefaultValue(0L)]
	public long registrationTimestamp;

	[DefaultValue(null)]
	public NotificationHandshakesTO handshakes = null;

	[DefaultValue(0L)]
	public long previousResponseTime;

	[DefaultValue("")]
	public string authenticationTicket = string.Empty;

	/** Information about unique id of the device. */
	[DefaultValue("")]
	public string deviceUUID = string.Empty;

	[DefaultValue("")]
	public string cmsVersion = string.Empty;

	[DefaultValue("")]
	public string cmsServerVersion = string.Empty;

	[DefaultValue("")]
	public string cmsLangVersion = string.Empty;

	[DefaultValue("")]
	public string cmsNewsVersion = string.Empty;

	/** Player's locale */
	[DefaultValue("en")]
	public string language = "en";

	[DefaultValue("")]
	public string environmentClassifier = string.Empty;

	public string[] contestId = {};

	[DefaultValue("")]
	public string cmsLiveConfigVersion = string.Empty;

	public WolfServiceReq[] requests = {};
	
	/// <summary>
	/// Keys 17 to 19 have no case and go to Skip. Key 20 holds the requests.
	/// </summary>
	protected override void ReadKey ( int _key, ProtoInput _input ) {
		switch ( _key ) {
		case 1:
			authenticationTicket = ( _input.ReadString() );
			break;
		case 2:
			timestamp = ( _input.ReadLong() );
			break;
		case 3:
			deviceUUID = ( _input.ReadString() );
			break;
		case 4:
			id = ( _input.ReadInt() );
			break;
		case 5:
			cmsVersion = ( _input.ReadString() );
			break;
		case 6:
			cmsServerVersion = ( _input.ReadString() );
			break;
		case 7:
			lastNotificationsTime = ( _input.ReadLong() );
			break;
		case 8:
			cmsLangVersion = ( _input.ReadString() );
			break;
		case 9:
			cmsNewsVersion = ( _input.ReadString() );
			break;
		case 10:
			language = ( _input.ReadString() );
			break;
		case 11:
			environmentClassifier = ( _input.ReadString() );
			break;
		case 12:
			registrationTimestamp = ( _input.ReadLong() );
			break;
		case 13:

			// ReadObject is told the target type, and its result is cast back to it. A missing key
			// 13 leaves handshakes null, which Write then omits.
			handshakes = (NotificationHandshakesTO)_input.ReadObject ( typeof (NotificationHandshakesTO) );
			break;
		case 14:
			contestId = ( _input.ReadStrings() );
			break;
		case 15:
			cmsLiveConfigVersion = ( _input.ReadString() );
			break;
		case 16:
			previousResponseTime = ( _input.ReadLong() );
			break;
		case 20:

			// Assigning the cast array replaces whatever requests array the field held before,
			// including the empty initial one.
			requests = (WolfServiceReq[])_input.ReadObjects ( typeof (WolfServiceReq) );
			break;
		default:
			_input.Skip();
			break;
		}
	}

	public override void Write ( ProtoOutput _output ) {
		if ( !string.IsNullOrEmpty( authenticationTicket ) ) {
			_output.Write( 1, authenticationTicket );
		}
		if ( timestamp != 0L ) {
			_output.Write( 2, timestamp );
		}
		if ( !string.IsNullOrEmpty( deviceUUID ) ) {
			_output.Write( 3, deviceUUID );
		}
		// id has no DefaultValue and is always written, even when it is 0.
		_output.Write( 4, id );
		if ( !string.IsNullOrEmpty( cmsVersion ) ) {
			_output.Write( 5, cmsVersion );
		}
		if ( !string.IsNullOrEmpty( cmsServerVersion ) ) {
			_output.Write( 6, cmsServerVersion );
		}
		if ( lastNotificationsTime != 0L ) {
			_output.Write( 7, lastNotificationsTime );
		}
		if ( !string.IsNullOrEmpty( cmsLangVersion ) ) {
			_output.Write( 8, cmsLangVersion );
		}
		if ( !string.IsNullOrEmpty( cmsNewsVersion ) ) {
			_output.Write( 9, cmsNewsVersion );
		}
		// language is compared with its initial "en" rather than with empty. For example, "de" is
		// written at key 10, while "en" is omitted and the reader keeps its own initial "en".
		if ( language != "en" ) {
			_output.Write( 10, language );
		}
		if ( !string.IsNullOrEmpty( environmentClassifier ) ) {
			_output.Write( 11, environmentClassifier );
		}
		if ( registrationTimestamp != 0L ) {
			_output.Write( 12, registrationTimestamp );
		}
		if ( handshakes != null ) {
			_output.Write( 13, handshakes );
		}
		// contestId is written with no emptiness check, so the initial empty array is passed to
		// the output as well.
		_output.Write( 14, contestId );
		if ( !string.IsNullOrEmpty( cmsLiveConfigVersion ) ) {
			_output.Write( 15, cmsLiveConfigVersion );
		}
		if ( previousResponseTime != 0L ) {
			_output.Write( 16, previousResponseTime );
		}
		// Only a null array is skipped. An empty array still goes to Write.
		if ( requests != null ) {
			_output.Write( 20, requests);
		}
	}
}

/// <summary>
/// The response envelope holds the service responses, a status and error fields, server times,
/// pushed notifications and an optional live config.
/// </summary>
public class BatchResp : ProtoItem {

	[DefaultValue(0)]
	public int errorCode;

	[DefaultValue(0L)]
	public long serverTime;

	[DefaultValue(0L)]
	public long lastNotificationTime;

	public RespStatus status;

	public WolfServiceResp[] responses = {};

	[DefaultValue("")]
	public string errorMessage = string.Empty;

	public NotificationTO[] onlineNotifications = {};

	[DefaultValue(null)]
	public LiveConfig liveConfig = null;
	
	protected override void ReadKey ( int _key, ProtoInput _input ) {
		switch ( _key ) {
		case 1:

			responses = (WolfServiceResp[])_input.ReadObjects(typeof (WolfServiceResp) );
			break;
		case 2:
			// status is read as an unsigned integer and cast to RespStatus. Write casts it back
			// and always writes it, even for the enum's zero value.
			status = (RespStatus)_input.ReadUint();
			break;
		case 3:
			errorCode = ( _input.ReadInt() );
			break;
		case 4:
			errorMessage = ( _input.ReadString() );
			break;
		case 5:
			serverTime = ( _input.ReadLong() );
			break;
		case 6:

			onlineNotifications = (NotificationTO[])_input.ReadObjects(typeof (NotificationTO) );
			break;
		case 7:
			lastNotificationTime = ( _input.ReadLong() );
			break;
		case 8:

			// liveConfig stays null when key 8 is absent, and Write omits it in that case.
			liveConfig = (LiveConfig)_input.ReadObject ( typeof (LiveConfig) );
			break;
		default:
			_input.Skip();
			break;
		}
	}

	public override void Write ( ProtoOutput _output ) {
		if ( responses != null ) {
			_output.Write( 1, responses);
		}
		_output.Write( 2, (uint)status );
		if ( errorCode != 0 ) {
			_output.Write( 3, errorCode );
		}
		if ( !string.IsNullOrEmpty( errorMessage ) ) {
			_output.Write( 4, errorMessage );
		}
		if ( serverTime != 0L ) {
			_output.Write( 5, serverTime );
		}
		if ( onlineNotifications != null ) {
			_output.Write( 6, onlineNotifications);
		}
		if ( lastNotificationTime != 0L ) {
			_output.Write( 7, lastNotificationTime );
		}
		if ( liveConfig != null ) {
			_output.Write( 8, liveConfig );
		}
	}
}

/// <summary>
/// There is a single key, and buildingId is written even when it is 0.
/// </summary>
public class ChangeBuildingTO : ProtoItem {

	public int buildingId;

	protected override void ReadKey ( int _key, ProtoInput _input ) {
		switch ( _key ) {
		case 1:
			buildingId = ( _input.ReadInt() );
			break;
		default:
			_input.Skip();
			break;
		}
	}

	public override void Write ( ProtoOutput _output ) {
		_output.Write( 1, buildingId );
	}
}

/// <summary>
/// result, retry and bug are always written, including false and the zero enum value. The four
/// identifier strings are written only when non-empty.
/// </summary>
public class ConsumePurchaseResult : ProtoItem {
	
	[DefaultValue("")]
	public string bundleId = string.Empty;
	
	[DefaultValue("")]
	public string transactionId = string.Empty;
	
	[DefaultValue("")]
	public string sku = string.Empty;
	
	[DefaultValue("")]
	public string timeLimitedBundleId = string.Empty;
	
	public PurchaseResult result;
	
	public bool retry;
	
	public bool bug;
	
	protected override void ReadKey ( int _key, ProtoInput _input ) {
		switch ( _key ) {
		case 1:
			// The purchase result travels as an unsigned integer and is cast to PurchaseResult,
			// mirroring the cast in Write.
			result = (PurchaseResult)_input.ReadUint();
			break;
		case 2:
			retry = ( _input.ReadBool() );
			break;
		case 3:
			bug = ( _input.ReadBool() );
			break;
		case 4:
			bundleId = ( _input.ReadString() );
			break;
		case 5:
			transactionId = ( _input.ReadString() );
			break;
		case 6:
			sku = ( _input.ReadString() );
			break;
		case 7:
			timeLimitedBundleId = ( _input.ReadString() );
			break;
		default:
			_input.Skip();
			break;
		}
	}

	public override void Write ( ProtoOutput _output ) {
		_output.Write( 1, (uint)result );
		_output.Write( 2, retry );
		_output.Write( 3, bug );
		if ( !string.IsNullOrEmpty( bundleId ) ) {
			_output.Write( 4, bundleId );
		}
		if ( !string.IsNullOrEmpty( transactionId ) ) {
			_output.Write( 5, transactionId );
		}
		if ( !string.IsNullOrEmpty( sku ) ) {
			_output.Write( 6, sku );
		}
		if ( !string.IsNullOrEmpty( timeLimitedBundleId ) ) {
			_output.Write( 7, timeLimitedBundleId );
		}
	}
}

/// <summary>
/// An eliteExpiryDate of 0 and an empty eliteTokenId both count as absent and are not written.
/// </summary>
public class EliteChangeTO : ProtoItem {

	[DefaultValue(0L)]
	public long eliteExpiryDate;

	[DefaultValue("")]
	public string eliteTokenId = string.Empty;
	
	protected override void ReadKey ( int _key, ProtoInput _input ) {
		switch ( _key ) {
		case 1:
			eliteTokenId = ( _input.ReadString() );
			break;
		case 2:
			eliteExpiryDate = ( _input.ReadLong() );
			break;
		default:
			_input.Skip();
			break;
		}
	}

	public override void Write ( ProtoOutput _output ) {
		if ( !string.IsNullOrEmpty( eliteTokenId ) ) {
			_output.Write( 1, eliteTokenId );
		}
		if ( eliteExpiryDate != 0L ) {
			_output.Write( 2, eliteExpiryDate );
		}
	}
}

/// <summary>
/// No case handles key 2, so a value under that key is skipped. allianceId is always written, while
/// timestamp and rewardTemplate are written only when set.
/// </summary>
public class GeneratedAllianceRewardItemTO : ProtoItem {
	
	[DefaultValue(0L)]
	public long timestamp;

	[DefaultValue(null)]
	public BaseReward rewardTemplate = null;

	public string allianceId = string.Empty;
	
	protected override void ReadKey ( int _key, ProtoInput _input ) {
		switch ( _key ) {
		case 1:
			allianceId = ( _input.ReadString() );
			break;
		case 3:
			timestamp = ( _input.ReadLong() );
			break;
		case 4:

			// The reward is built by BaseReward.ReadAndCreate from the input rather than by
			// ReadObject with a fixed type, so the concrete object comes from that method.
			rewardTemplate = BaseReward.ReadAndCreate( _input );
			break;
		default:
			_input.Skip();
			break;
		}
	}

	public override void Write ( ProtoOutput _output ) {
		_output.Write( 1, allianceId );
		if ( timestamp != 0L ) {
			_output.Write( 3, timestamp );
		}
		if ( rewardTemplate != null ) {
			_output.Write( 4, rewardTemplate );
		}
	}
}

/// <summary>
/// clide and rewardId are always written, even when empty. timestamp, rewardTemplate and
/// pvpMapLocation are written only when they differ from 0, null or empty.
/// </summary>
public class GeneratedRewardItemTO : ProtoItem {
	
	[DefaultValue(0L)]
	public long timestamp;

	[DefaultValue(null)]
	public BaseReward rewardTemplate = null;

	public string clide = string.Empty;

	public string rewardId = string.Empty;
	
	[DefaultValue("")]
	public string pvpMapLocation = string.Empty;
	
	protected override void ReadKey ( int _key, ProtoInput _input ) {
		switch ( _key ) {
		case 1:
			clide = ( _input.ReadString() );
			break;
		case 2:
			rewardId = ( _input.ReadString() );
			break;
		case 3:
			timestamp = ( _input.ReadLong() );
			break;
		case 4:

			// This uses the same BaseReward.ReadAndCreate path as the alliance variant, so both
			// types decode key 4 the same way.
			rewardTemplate = BaseReward.ReadAndCreate( _input );
			break;
		case 5:
			pvpMapLocation = ( _input.ReadString() );
			break;
		default:
			_input.Skip();
			break;
		}
	}

	public override void Write ( ProtoOutput _output ) {
		// Write emits keys 1 to 5 in ascending order, matching the case order in ReadKey.
		_output.Write( 1, clide );
		_output.Write( 2, rewardId );
		if ( timestamp != 0L ) {
			_output.Write( 3, timestamp );
		}
		if ( rewardTemplate != null ) {
			_output.Write( 4, rewardTemplate );
		}
		if ( !string.IsNullOrEmpty( pvpMapLocation ) ) {
			_output.Write( 5, pvpMapLocation );
		}
	}
}
}
