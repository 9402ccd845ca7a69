#pragma warning disable 1591

namespace com.torvinex.rpc.userservice {
  /// <summary>
  /// Request envelope. It carries header fields under keys 1 to 12 and one nested request per
  /// operation under keys 102 and up. The key numbers, not the declaration order, identify a field
  /// on the wire. Reordering members is harmless, but renumbering a case in ReadKey or a call in
  /// Write breaks agreement with any peer that uses the old numbers.
  /// </summary>
  public class BaseReq : global::raksha.ProtoItem {

    /// <summary>
    /// Has no DefaultValue attribute because Write emits it unconditionally, so key 1 is present
    /// even when id is 0.
    /// </summary>
    public int id;

    /// <summary>
    /// DefaultValueAttribute is metadata only and does not assign anything. The field starts as
    /// default(ReqRepType), the enum member with numeric value 0, whatever UnknownReqRepType's
    /// value is. Write compares against UnknownReqRepType when it decides whether to emit key 2.
    /// </summary>
    [global::System.ComponentModel.DefaultValue(ReqRepType.UnknownReqRepType)]
    public ReqRepType type;

    /// <summary>
    /// Initialised to string.Empty rather than null so a freshly built request holds an empty
    /// string. Write's IsNullOrEmpty check treats empty and null alike and omits key 3 in both
    /// cases.
    /// </summary>
    [global::System.ComponentModel.DefaultValue("")]
    public string authenticationTicket = string.Empty;

    [global::System.ComponentModel.DefaultValue(false)]
    public bool simulateProductionMode;

    [global::System.ComponentModel.DefaultValue("")]
    public string appVersion = string.Empty;

    [global::System.ComponentModel.DefaultValue(default(long))]
    public long timestamp;

    [global::System.ComponentModel.DefaultValue("")]
    public string deviceUUID = string.Empty;

    /// <summary>
    /// Each of these nested request slots is null until set or read. Write emits only the non-null
    /// slots. Nothing here stops more than one slot being filled, and if several are set they are
    /// all written in key order.
    /// </summary>
    [global::System.ComponentModel.DefaultValue(null)]
    public ReqLogin reqLogin;

    [global::System.ComponentModel.DefaultValue(null)]
    public ReqGetClidesByFacebook reqGetClidesByFacebook;

    [global::System.ComponentModel.DefaultValue(null)]
    public ReqAllInOneLogin reqAllInOneLogin;

    [global::System.ComponentModel.DefaultValue(null)]
    public ReqAttachFacebook reqAttachFacebook;

    [global::System.ComponentModel.DefaultValue(null)]
    public ReqAttachGameCenter reqAttachGameCenter;

    [global::System.ComponentModel.DefaultValue(null)]
    public ReqGetIdentity reqGetIdentity;

    [global::System.ComponentModel.DefaultValue(null)]
    public ReqAttachDeviceCintaToken reqAttachDeviceCintaToken;

    [global::System.ComponentModel.DefaultValue(null)]
    public ReqAttachGooglePlay reqAttachGooglePlay;

    [global::System.ComponentModel.DefaultValue(null)]
    public ReqRecoverLogin reqRecoverLogin;

    [global::System.ComponentModel.DefaultValue(null)]
    public ReqValidateAuthToken reqValidateAuthToken;

    /// <summary>
    /// Called with one key at a time. The matching case assigns the field, so if a key appears
    /// twice in the input, the later value replaces the earlier. Keys that never arrive leave their
    /// fields at the initial values, which is why Write can safely omit defaults.
    /// </summary>
    protected override void ReadKey(int _key, global::raksha.ProtoInput _input) {
      switch (_key) {
        case 1: {
          id = _input.ReadInt();
          break;
        }
        case 2: {
          // The wire value is read as uint, cast to int and then to the enum. In an unchecked
          // context, values above int.MaxValue wrap: for example, 3000000000 becomes -1294967296.
          // Write's (uint) cast turns that back into 3000000000. The enum cast does not validate,
          // so numbers with no named member are stored as they are.
          type = (ReqRepType)(int)_input.ReadUint();
          break;
        }
        case 3: {
          authenticationTicket = _input.ReadString();
          break;
        }
        case 6: {
          simulateProductionMode = _input.ReadBool();
          break;
        }
        case 7: {
          appVersion = _input.ReadString();
          break;
        }
        case 11: {
          timestamp = _input.ReadLong();
          break;
        }
        case 12: {
          deviceUUID = _input.ReadString();
          break;
        }
        case 102: {
          // The nested message is read by its declared type and cast back. The cast assumes
          // ReadObject returns an instance of the type it was given.
          reqLogin = (ReqLogin)_input.ReadObject(typeof(ReqLogin));
          break;
        }
        case 109: {
          reqGetClidesByFacebook = (ReqGetClidesByFacebook)_input.ReadObject(typeof(ReqGetClidesByFacebook));
          break;
        }
        case 112: {
          reqAllInOneLogin = (ReqAllInOneLogin)_input.ReadObject(typeof(ReqAllInOneLogin));
          break;
        }
        case 800: {
          reqAttachFacebook = (ReqAttachFacebook)_input.ReadObject(typeof(ReqAttachFacebook));
          break;
        }
        case 802: {
          reqAttachGameCenter = (ReqAttachGameCenter)_input.ReadObject(typeof(ReqAttachGameCenter));
          break;
        }
        case 804: {
          reqGetIdentity = (ReqGetIdentity)_input.ReadObject(typeof(ReqGetIdentity));
          break;
        }
        case 806: {
          reqAttachDeviceCintaToken = (ReqAttachDeviceCintaToken)_input.ReadObject(typeof(ReqAttachDeviceCintaToken));
          break;
        }
        case 807: {
          reqAttachGooglePlay = (ReqAttachGooglePlay)_input.ReadObject(typeof(ReqAttachGooglePlay));
          break;
        }
        case 808: {
          reqRecoverLogin = (ReqRecoverLogin)_input.ReadObject(typeof(ReqRecoverLogin));
          break;
        }
        case 809: {
          reqValidateAuthToken = (ReqValidateAuthToken)_input.ReadObject(typeof(ReqValidateAuthToken));
          break;
        }
        // Unknown keys, including 4, 5, 8, 9 and 10 here, are handed to Skip so reading can move
        // past them. This lets a reader accept messages carrying fields it does not know.
        default: _input.Skip(); break;
      }
    }

    /// <summary>
    /// Writes keys in ascending order. Each optional field is emitted only when it differs from its
    /// default: non-empty for strings, true for the bool, non-zero for the timestamp, non-null for
    /// nested messages. An all-default request writes only key 1.
    /// </summary>
    public override void Write(global::raksha.ProtoOutput _output) {
      _output.Write( 1u, id);
      if (type != ReqRepType.UnknownReqRepType)
        _output.Write( 2u, (uint)type);
      if (!string.IsNullOrEmpty(authenticationTicket))
        _output.Write( 3u, authenticationTicket);
      if (simulateProductionMode != false)
        _output.Write( 6u, simulateProductionMode);
      if (!string.IsNullOrEmpty(appVersion))
        _output.Write( 7u, appVersion);
      if (timestamp != (long)0)
        _output.Write( 11u, timestamp);
      if (!string.IsNullOrEmpty(deviceUUID))
        _output.Write( 12u, deviceUUID);
      if (reqLogin != null)
        _output.Write(102u, (global::raksha.ProtoItem)reqLogin);
      if (reqGetClidesByFacebook != null)
        _output.Write(109u, (global::raksha.ProtoItem)reqGetClidesByFacebook);
      if (reqAllInOneLogin != null)
        _output.Write(112u, (global::raksha.ProtoItem)reqAllInOneLogin);
      if (reqAttachFacebook != null)
        _output.Write(800u, (global::raksha.ProtoItem)reqAttachFacebook);
      if (reqAttachGameCenter != null)
        _output.Write(802u, (global::raksha.ProtoItem)reqAttachGameCenter);
      if (reqGetIdentity != null)
        _output.Write(804u, (global::raksha.ProtoItem)reqGetIdentity);
      if (reqAttachDeviceCintaToken != null)
        _output.Write(806u, (global::raksha.ProtoItem)reqAttachDeviceCintaToken);
      if (reqAttachGooglePlay != null)
        _output.Write(807u, (global::raksha.ProtoItem)reqAttachGooglePlay);
      if (reqRecoverLogin != null)
        _output.Write(808u, (global::raksha.ProtoItem)reqRecoverLogin);
      if (reqValidateAuthToken != null)
        _output.Write(809u, (global::raksha.ProtoItem)reqValidateAuthToken);
    }
  }

  /// <summary>
  /// Response envelope mirroring BaseReq. Most operation keys match the request's (102, 112, 800 to
  /// 809), but the response to ReqGetClidesByFacebook travels under key 306 while the request uses
  /// 109. A change to one side's numbering needs a matching change on the other.
  /// </summary>
  public class BaseResp : global::raksha.ProtoItem {

    public int id;

    /// <summary>
    /// Carries no DefaultValue attribute, and Write always emits it, unlike the request's type,
    /// which is skipped when unknown.
    /// </summary>
    public ReqRepType type;

    [global::System.ComponentModel.DefaultValue(ReqRepStatus.UnknownReqRepStatus)]
    public ReqRepStatus status;

    [global::System.ComponentModel.DefaultValue(default(int))]
    public int errorCode;

    [global::System.ComponentModel.DefaultValue("")]
    public string errorMessage = string.Empty;

    [global::System.ComponentModel.DefaultValue(default(int))]
    public int shard;

    [global::System.ComponentModel.DefaultValue("")]
    public string clide = string.Empty;

    [global::System.ComponentModel.DefaultValue(null)]
    public RespLogin respLogin;

    [global::System.ComponentModel.DefaultValue(null)]
    public RespAllInOneLogin respAllInOneLogin;

    [global::System.ComponentModel.DefaultValue(null)]
    public RespGetClidesByFacebook respGetClidesByFacebook;

    [global::System.ComponentModel.DefaultValue(null)]
    public RespAttachFacebook respAttachFacebook;

    [global::System.ComponentModel.DefaultValue(null)]
    public RespAttachGameCenter respAttachGameCenter;

    [global::System.ComponentModel.DefaultValue(null)]
    public RespGetIdentity respGetIdentity;

    [global::System.ComponentModel.DefaultValue(null)]
    public RespAttachDeviceCintaToken respAttachDeviceCintaToken;

    [global::System.ComponentModel.DefaultValue(null)]
    public RespAttachGooglePlay respAttachGooglePlay;

    [global::System.ComponentModel.DefaultValue(null)]
    public RespRecoverLogin respRecoverLogin;

    [global::System.ComponentModel.DefaultValue(null)]
    public RespValidateAuthToken respValidateAuthToken;

    /// <summary>
    /// Same per-key dispatch as BaseReq.ReadKey. The last occurrence of a key wins, and unlisted
    /// keys (6, 7, 9 and others) are skipped. The enum fields use the same uint-to-int-to-enum
    /// cast, which wraps large values.
    /// </summary>
    protected override void ReadKey(int _key, global::raksha.ProtoInput _input) {
      switch (_key) {
        case 1: {
          id = _input.ReadInt();
          break;
        }
        case 2: {
          type = (ReqRepType)(int)_input.ReadUint();
          break;
        }
        case 3: {
          status = (ReqRepStatus)(int)_input.ReadUint();
          break;
        }
        case 4: {
          errorCode = _input.ReadInt();
          break;
        }
        case 5: {
          errorMessage = _input.ReadString();
          break;
        }
        case 8: {
          shard = _input.ReadInt();
          break;
        }
        case 10: {
          clide = _input.ReadString();
          break;
        }
        case 102: {
          respLogin = (RespLogin)_input.ReadObject(typeof(RespLogin));
          break;
        }
        case 112: {
          respAllInOneLogin = (RespAllInOneLogin)_input.ReadObject(typeof(RespAllInOneLogin));
          break;
        }
        case 306: {
          // Response payload for ReqGetClidesByFacebook, read from key 306 rather than the
          // request's key 109.
          respGetClidesByFacebook = (RespGetClidesByFacebook)_input.ReadObject(typeof(RespGetClidesByFacebook));
          break;
        }
        case 800: {
          respAttachFacebook = (RespAttachFacebook)_input.ReadObject(typeof(RespAttachFacebook));
          break;
        }
        case 802: {
          respAttachGameCenter = (RespAttachGameCenter)_input.ReadObject(typeof(RespAttachGameCenter));
          break;
        }
        case 804: {
          respGetIdentity = (RespGetIdentity)_input.ReadObject(typeof(RespGetIdentity));
          break;
        }
        case 806: {
          respAttachDeviceCintaToken = (RespAttachDeviceCintaToken)_input.ReadObject(typeof(RespAttachDeviceCintaToken));
          break;
        }
        case 807: {
          respAttachGooglePlay = (RespAttachGooglePlay)_input.ReadObject(typeof(RespAttachGooglePlay));
          break;
        }
        case 808: {
          respRecoverLogin = (RespRecoverLogin)_input.ReadObject(typeof(RespRecoverLogin));
          break;
        }
        case 809: {
          respValidateAuthToken = (RespValidateAuthToken)_input.ReadObject(typeof(RespValidateAuthToken));
          break;
        }
        default: _input.Skip(); break;
      }
    }

    /// <summary>
    /// Keys 1 and 2 are always written. The rest are written only when non-default, in ascending
    /// key order, with each non-null nested response emitted as a ProtoItem.
    /// </summary>
    public override void Write(global::raksha.ProtoOutput _output) {
      _output.Write( 1u, id);
      // Unconditional, so even a zero-valued type is sent. The (uint) cast restores any value that
      // wrapped negative during ReadKey.
      _output.Write( 2u, (uint)type);
      if (status != ReqRepStatus.UnknownReqRepStatus)
        _output.Write( 3u, (uint)status);
      if (errorCode != default(int))
        _output.Write( 4u, errorCode);
      if (!string.IsNullOrEmpty(errorMessage))
        _output.Write( 5u, errorMessage);
      // A shard of 0 is left out, and a reader then keeps 0, so 0 cannot be told apart from
      // absent.
      if (shard != default(int))
        _output.Write( 8u, shard);
      if (!string.IsNullOrEmpty(clide))
        _output.Write( 10u, clide);
      if (respLogin != null)
        _output.Write(102u, (global::raksha.ProtoItem)respLogin);
      if (respAllInOneLogin != null)
        _output.Write(112u, (global::raksha.ProtoItem)respAllInOneLogin);
      if (respGetClidesByFacebook != null)
        _output.Write(306u, (global::raksha.ProtoItem)respGetClidesByFacebook);
      if (respAttachFacebook != null)
        _output.Write(800u, (global::raksha.ProtoItem)respAttachFacebook);
      if (respAttachGameCenter != null)
        _output.Write(802u, (global::raksha.ProtoItem)respAttachGameCenter);
      if (respGetIdentity != null)
        _output.Write(804u, (global::raksha.ProtoItem)respGetIdentity);
      if (respAttachDeviceCintaToken != null)
        _output.Write(806u, (global::raksha.ProtoItem)respAttachDeviceCintaToken);
      if (respAttachGooglePlay != null)
        _output.Write(807u, (global::raksha.ProtoItem)respAttachGooglePlay);
      if (respRecoverLogin != null)
        _output.Write(808u, (global::raksha.ProtoItem)respRecoverLogin);
      if (respValidateAuthToken != null)
        _output.Write(809u, (global::raksha.ProtoItem)respValidateAuthToken);
    }
  }

  /// <summary>
  /// Pairs a facebookId with a clide. Both fields are optional on the wire, so an instance with
  /// both strings empty writes no keys at all.
  /// </summary>
  public class FacebookClideTO : global::raksha.ProtoItem {

    [global::System.ComponentModel.DefaultValue("")]
    public string facebookId = string.Empty;

    [global::System.ComponentModel.DefaultValue("")]
    public string clide = string.Empty;

    protected override void ReadKey(int _key, global::raksha.ProtoInput _input) {
      switch (_key) {
        case 1: {
          facebookId = _input.ReadString();
          break;
        }
        case 2: {
          clide = _input.ReadString();
          break;
        }
        default: _input.Skip(); break;
      }
    }

    /// <summary>
    /// An empty or null string is not written. Either one reads back as string.Empty, the field
    /// initialiser, because the key is absent.
    /// </summary>
    public override void Write(global::raksha.ProtoOutput _output) {
      if (!string.IsNullOrEmpty(facebookId))
        _output.Write( 1u, facebookId);
      if (!string.IsNullOrEmpty(clide))
        _output.Write( 2u, clide);
    }
  }

  /// <summary>
  /// Holds an fbId and a verification string under keys 1 and 2. It uses the same omit-if-empty
  /// rule as the other string-only messages.
  /// </summary>
  public class FacebookVerification : global::raksha.ProtoItem {

    [global::System.ComponentModel.DefaultValue("")]
    public string fbId = string.Empty;

    [global::System.ComponentModel.DefaultValue("")]
    public string verification = string.Empty;

    protected override void ReadKey(int _key, global::raksha.ProtoInput _input) {
      switch (_key) {
        case 1: {
          fbId = _input.ReadString();
          break;
        }
        case 2: {
          verification = _input.ReadString();
          break;
        }
        default: _input.Skip(); break;
      }
    }

    public override void Write(global::raksha.ProtoOutput _output) {
      if (!string.IsNullOrEmpty(fbId))
        _output.Write( 1u, fbId);
      if (!string.IsNullOrEmpty(verification))
        _output.Write( 2u, verification);
    }
  }

  /// <summary>
  /// The declaration order differs from the key order: timestamp is declared first but travels as
  /// key 4, between publicKeyUrl and signature. Only the numbers in ReadKey and Write matter for
  /// the wire.
  /// </summary>
  public class GameCenterVerification : global::raksha.ProtoItem {

    [global::System.ComponentModel.DefaultValue(default(long))]
    public long timestamp;

    [global::System.ComponentModel.DefaultValue("")]
    public string playerId = string.Empty;

    [global::System.ComponentModel.DefaultValue("")]
    public string bundleId = string.Empty;

    [global::System.ComponentModel.DefaultValue("")]
    public string publicKeyUrl = string.Empty;

    [global::System.ComponentModel.DefaultValue("")]
    public string signature = string.Empty;

    [global::System.ComponentModel.DefaultValue("")]
    public string salt = string.Empty;

    /// <summary>
    /// Maps keys 1 to 6 onto the fields. Key 4 is the only non-string field and is read with
    /// ReadLong.
    /// </summary>
    protected override void ReadKey(int _key, global::raksha.ProtoInput _input) {
      switch (_key) {
        case 1: {
          playerId = _input.ReadString();
          break;
        }
        case 2: {
          bundleId = _input.ReadString();
          break;
        }
        case 3: {
          publicKeyUrl = _input.ReadString();
          break;
        }
        case 4: {
          timestamp = _input.ReadLong();
          break;
        }
        case 5: {
          signature = _input.ReadString();
          break;
        }
        case 6: {
          salt = _input.ReadString();
          break;
        }
        default: _input.Skip(); break;
      }
    }

    /// <summary>
    /// Emits keys 1 to 6 in ascending order. Each string is written only when non-empty, and the
    /// timestamp only when non-zero.
    /// </summary>
    public override void Write(global::raksha.ProtoOutput _output) {
      if (!string.IsNullOrEmpty(playerId))
        _output.Write( 1u, playerId);
      if (!string.IsNullOrEmpty(bundleId))
        _output.Write( 2u, bundleId);
      if (!string.IsNullOrEmpty(publicKeyUrl))
        _output.Write( 3u, publicKeyUrl);
      // For example, timestamp = 0 is left out and reads back as 0. Any other value, negative or
      // positive, is written as key 4.
      if (timestamp != (long)0)
        _output.Write( 4u, timestamp);
      if (!string.IsNullOrEmpty(signature))
        _output.Write( 5u, signature);
      if (!string.IsNullOrEmpty(salt))
        _output.Write( 6u, salt);
    }
  }

  /// <summary>
  /// Same shape and rules as FacebookVerification, with googleId under key 1 and verification under
  /// key 2.
  /// </summary>
  public class GooglePlayVerification : global::raksha.ProtoItem {

    [global::System.ComponentModel.DefaultValue("")]
    public string googleId = string.Empty;

    [global::System.ComponentModel.DefaultValue("")]
    public string verification = string.Empty;

    protected override void ReadKey(int _key, global::raksha.ProtoInput _input) {
      switch (_key) {
        case 1: {
          googleId = _input.ReadString();
          break;
        }
        case 2: {
          verification = _input.ReadString();
          break;
        }
        default: _input.Skip(); break;
      }
    }

    public override void Write(global::raksha.ProtoOutput _output) {
      if (!string.IsNullOrEmpty(googleId))
        _output.Write( 1u, googleId);
      if (!string.IsNullOrEmpty(verification))
        _output.Write( 2u, verification);
    }
  }

  /// <summary>
  /// Single-field message whose clide is always sent, even when empty, because Write has no
  /// emptiness check.
  /// </summary>
  public class IdentityTO : global::raksha.ProtoItem {

    public string clide = string.Empty;

    protected override void ReadKey(int _key, global::raksha.ProtoInput _input) {
      switch (_key) {
        case 1: {
          clide = _input.ReadString();
          break;
        }
        default: _input.Skip(); break;
      }
    }

    public override void Write(global::raksha.ProtoOutput _output) {
      // Unconditional write: an empty clide still produces key 1. Unlike the optional string
      // fields, this one has no DefaultValue attribute.
      _output.Write( 1u, clide);
    }
  }

  /// <summary>
  /// Pairs a LoginBy value with a clide. Write sends both fields on every call, so a reader always
  /// sees keys 1 and 2 from this writer.
  /// </summary>
  public class LoginConflict : global::raksha.ProtoItem {

    /// <summary>
    /// Starts as LoginBy.UNKNOWN through the initialiser, and that value stays if key 1 never
    /// arrives.
    /// </summary>
    public LoginBy type = LoginBy.UNKNOWN;

    public string clide = string.Empty;

    protected override void ReadKey(int _key, global::raksha.ProtoInput _input) {
      switch (_key) {
        case 1: {
          type = (LoginBy)(int)_input.ReadUint();
          break;
        }
        case 2: {
          clide = _input.ReadString();
          break;
        }
        default: _input.Skip(); break;
      }
    }

    public override void Write(global::raksha.ProtoOutput _output) {
      // Sent even when type is UNKNOWN. The (uint) cast mirrors the uint-to-int-to-enum cast in
      // ReadKey.
      _output.Write( 1u, (uint)type);
      _output.Write( 2u, clide);
    }
  }

  /// <summary>
  /// Request payload carried in BaseReq under key 112. It holds a login method, several account and
  /// device identifiers, device details, verification strings and a migration choice. Every field
  /// is optional on the wire. Key 9 and key 14 are not handled, so they fall to Skip.
  /// </summary>
  public class ReqAllInOneLogin : global::raksha.ProtoItem {

    [global::System.ComponentModel.DefaultValue(ReqAllInOneLogin.MigrationType.TowardsCloud)]
    public ReqAllInOneLogin.MigrationType migrateLogins = ReqAllInOneLogin.MigrationType.TowardsCloud;

    [global::System.ComponentModel.DefaultValue(LoginBy.UNKNOWN)]
    public LoginBy loginBy = LoginBy.UNKNOWN;

    [global::System.ComponentModel.DefaultValue("")]
    public string deviceId = string.Empty;

    [global::System.ComponentModel.DefaultValue("")]
    public string cinta = string.Empty;

    [global::System.ComponentModel.DefaultValue("")]
    public string gameCenterId = string.Empty;

    [global::System.ComponentModel.DefaultValue("")]
    public string googlePlayId = string.Empty;

    [global::System.ComponentModel.DefaultValue("")]
    public string username = string.Empty;

    [global::System.ComponentModel.DefaultValue("")]
    public string accessCode = string.Empty;

    [global::System.ComponentModel.DefaultValue("")]
    public string facebookId = string.Empty;

    [global::System.ComponentModel.DefaultValue("")]
    public string deviceModel = string.Empty;

    [global::System.ComponentModel.DefaultValue("")]
    public string deviceName = string.Empty;

    [global::System.ComponentModel.DefaultValue("")]
    public string os = string.Empty;

    [global::System.ComponentModel.DefaultValue("")]
    public string name = string.Empty;

    [global::System.ComponentModel.DefaultValue("")]
    public string gcVerification = string.Empty;

    [global::System.ComponentModel.DefaultValue("")]
    public string googleVerification = string.Empty;

    [global::System.ComponentModel.DefaultValue("")]
    public string fbVerification = string.Empty;

    /// <summary>
    /// One case per key, with the last occurrence winning. Key 15 is read as uint and cast through
    /// int to MigrationType, so numbers outside 0 to 2 are kept unvalidated.
    /// </summary>
    protected override void ReadKey(int _key, global::raksha.ProtoInput _input) {
      switch (_key) {
        case 1: {
          loginBy = (LoginBy)(int)_input.ReadUint();
          break;
        }
        case 2: {
          deviceId = _input.ReadString();
          break;
        }
        case 3: {
          cinta = _input.ReadString();
          break;
        }
        case 4: {
          gameCenterId = _input.ReadString();
          break;
        }
        case 5: {
          googlePlayId = _input.ReadString();
          break;
        }
        case 6: {
          username = _input.ReadString();
          break;
        }
        case 7: {
          accessCode = _input.ReadString();
          break;
        }
        case 8: {
          facebookId = _input.ReadString();
          break;
        }
        case 10: {
          deviceModel = _input.ReadString();
          break;
        }
        case 11: {
          deviceName = _input.ReadString();
          break;
        }
        case 12: {
          os = _input.ReadString();
          break;
        }
        case 13: {
          name = _input.ReadString();
          break;
        }
        case 15: {
          // Example: a wire value of 2 gives Permanent, and a wire value of 7 gives an unnamed
          // MigrationType whose numeric value is 7.
          migrateLogins = (ReqAllInOneLogin.MigrationType)(int)_input.ReadUint();
          break;
        }
        case 16: {
          gcVerification = _input.ReadString();
          break;
        }
        case 17: {
          googleVerification = _input.ReadString();
          break;
        }
        case 18: {
          fbVerification = _input.ReadString();
          break;
        }
        default: _input.Skip(); break;
      }
    }

    /// <summary>
    /// Emits keys in ascending order and omits every field left at its initial value. A default
    /// instance therefore writes nothing.
    /// </summary>
    public override void Write(global::raksha.ProtoOutput _output) {
      if (loginBy != LoginBy.UNKNOWN)
        _output.Write( 1u, (uint)loginBy);
      if (!string.IsNullOrEmpty(deviceId))
        _output.Write( 2u, deviceId);
      if (!string.IsNullOrEmpty(cinta))
        _output.Write( 3u, cinta);
      if (!string.IsNullOrEmpty(gameCenterId))
        _output.Write( 4u, gameCenterId);
      if (!string.IsNullOrEmpty(googlePlayId))
        _output.Write( 5u, googlePlayId);
      if (!string.IsNullOrEmpty(username))
        _output.Write( 6u, username);
      if (!string.IsNullOrEmpty(accessCode))
        _output.Write( 7u, accessCode);
      if (!string.IsNullOrEmpty(facebookId))
        _output.Write( 8u, facebookId);
      if (!string.IsNullOrEmpty(deviceModel))
        _output.Write( 10u, deviceModel);
      if (!string.IsNullOrEmpty(deviceName))
        _output.Write( 11u, deviceName);
      if (!string.IsNullOrEmpty(os))
        _output.Write( 12u, os);
      if (!string.IsNullOrEmpty(name))
        _output.Write( 13u, name);
      if (migrateLogins != ReqAllInOneLogin.MigrationType.TowardsCloud)
        _output.Write( 15u, (uint)migrateLogins);
      if (!string.IsNullOrEmpty(gcVerification))
        _output.Write( 16u, gcVerification);
      if (!string.IsNullOrEmpty(googleVerification))
        _output.Write( 17u, googleVerification);
      if (!string.IsNullOrEmpty(fbVerification))
        _output.Write( 18u, fbVerification);
    }

    /// <summary>
    /// The numeric values are what travel, through the (uint) cast in Write. Renumbering or
    /// reordering these members would change the meaning of values already exchanged with peers.
    /// </summary>
    public enum MigrationType {

      TowardsCloud = 0,

      None = 1,

      Permanent = 2
    }
  }

  /// <summary>
  /// Attach request carried in BaseReq under key 806. deviceCintaToken is always sent, and the
  /// other device and account strings only when non-empty.
  /// </summary>
  public class ReqAttachDeviceCintaToken : global::raksha.ProtoItem {

    public string deviceCintaToken = string.Empty;

    [global::System.ComponentModel.DefaultValue("")]
    public string deviceModel = string.Empty;

    [global::System.ComponentModel.DefaultValue("")]
    public string deviceName = string.Empty;

    [global::System.ComponentModel.DefaultValue("")]
    public string os = string.Empty;

    [global::System.ComponentModel.DefaultValue("")]
    public string gcid = string.Empty;

    [global::System.ComponentModel.DefaultValue("")]
    public string deviceToken = string.Empty;

    [global::System.ComponentModel.DefaultValue("")]
    public string googlePlayId = string.Empty;

    protected override void ReadKey(int _key, global::raksha.ProtoInput _input) {
      switch (_key) {
        case 1: {
          deviceCintaToken = _input.ReadString();
          break;
        }
        case 2: {
          deviceModel = _input.ReadString();
          break;
        }
        case 3: {
          deviceName = _input.ReadString();
          break;
        }
        case 4: {
          os = _input.ReadString();
          break;
        }
        case 5: {
          gcid = _input.ReadString();
          break;
        }
        case 6: {
          deviceToken = _input.ReadString();
          break;
        }
        case 7: {
          googlePlayId = _input.ReadString();
          break;
        }
        default: _input.Skip(); break;
      }
    }

    public override void Write(global::raksha.ProtoOutput _output) {
      // Written even when empty. It is the only unconditional field here, matching the absence of
      // a DefaultValue attribute on its declaration.
      _output.Write( 1u, deviceCintaToken);
      if (!string.IsNullOrEmpty(deviceModel))
        _output.Write( 2u, deviceModel);
      if (!string.IsNullOrEmpty(deviceName))
        _output.Write( 3u, deviceName);
      if (!string.IsNullOrEmpty(os))
        _output.Write( 4u, os);
      if (!string.IsNullOrEmpty(gcid))
        _output.Write( 5u, gcid);
      if (!string.IsNullOrEmpty(deviceToken))
        _output.Write( 6u, deviceToken);
      if (!string.IsNullOrEmpty(googlePlayId))
        _output.Write( 7u, googlePlayId);
    }
  }

  /// <summary>
  /// Attach request carried in BaseReq under key 800. facebookId is always sent, while the access
  /// token, email and full name are optional.
  /// </summary>
  public class ReqAttachFacebook : global::raksha.ProtoItem {

    public string facebookId = string.Empty;

    [global::System.ComponentModel.DefaultValue("")]
    public string accessToken = string.Empty;

    [global::System.ComponentModel.DefaultValue("")]
    public string email = string.Empty;

    [global::System.ComponentModel.DefaultValue("")]
    public string fullname = string.Empty;

    protected override void ReadKey(int _key, global::raksha.ProtoInput _input) {
      switch (_key) {
        case 1: {
          facebookId = _input.ReadString();
          break;
        }
        case 2: {
          accessToken = _input.ReadString();
          break;
        }
        case 3: {
          email = _input.ReadString();
          break;
        }
        case 4: {
          fullname = _input.ReadString();
          break;
        }
        default: _input.Skip(); break;
      }
    }

    public override void Write(global::raksha.ProtoOutput _output) {
      // Unconditional write, so key 1 is present even with an empty facebookId.
      _output.Write( 1u, facebookId);
      if (!string.IsNullOrEmpty(accessToken))
        _output.Write( 2u, accessToken);
      if (!string.IsNullOrEmpty(email))
        _output.Write( 3u, email);
      if (!string.IsNullOrEmpty(fullname))
        _output.Write( 4u, fullname);
    }
  }

  /// <summary>
  /// Attach request carried in BaseReq under key 802. It uses keys 1, 4, 5 and 6 only.
  /// </summary>
  public class ReqAttachGameCenter : global::raksha.ProtoItem {

    public string gcid = string.Empty;

    [global::System.ComponentModel.DefaultValue("")]
    public string fullname = string.Empty;

    [global::System.ComponentModel.DefaultValue("")]
    public string deviceToken = string.Empty;

    [global::System.ComponentModel.DefaultValue("")]
    public string deviceCinta = string.Empty;

    /// <summary>
    /// Keys 2 and 3 have no case, so if they arrive they go to Skip and set no field.
    /// </summary>
    protected override void ReadKey(int _key, global::raksha.ProtoInput _input) {
      switch (_key) {
        case 1: {
          gcid = _input.ReadString();
          break;
        }
        case 4: {
          fullname = _input.ReadString();
          break;
        }
        case 5: {
          deviceToken = _input.ReadString();
          break;
        }
        case 6: {
          deviceCinta = _input.ReadString();
          break;
        }
        default: _input.Skip(); break;
      }
    }

    public override void Write(global::raksha.ProtoOutput _output) {
      // The gcid is always written. The remaining strings are written only when non-empty.
      _output.Write( 1u, gcid);
      if (!string.IsNullOrEmpty(fullname))
        _output.Write( 4u, fullname);
      if (!string.IsNullOrEmpty(deviceToken))
        _output.Write( 5u, deviceToken);
      if (!string.IsNullOrEmpty(deviceCinta))
        _output.Write( 6u, deviceCinta);
    }
  }

  /// <summary>
  /// Attach request carried in BaseReq under key 807. It follows the same pattern as
  /// ReqAttachGameCenter but numbers its keys contiguously from 1 to 4.
  /// </summary>
  public class ReqAttachGooglePlay : global::raksha.ProtoItem {

    public string googlePlayUserId = string.Empty;

    [global::System.ComponentModel.DefaultValue("")]
    public string fullname = string.Empty;

    [global::System.ComponentModel.DefaultValue("")]
    public string deviceToken = string.Empty;

    [global::System.ComponentModel.DefaultValue("")]
    public string deviceCinta = string.Empty;

    protected override void ReadKey(int _key, global::raksha.ProtoInput _input) {
      switch (_key) {
        case 1: {
          googlePlayUserId = _input.ReadString();
          break;
        }
        case 2: {
          fullname = _input.ReadString();
          break;
        }
        case 3: {
          deviceToken = _input.ReadString();
          break;
        }
        case 4: {
          deviceCinta = _input.ReadString();
          break;
        }
        default: _input.Skip(); break;
      }
    }

    public override void Write(global::raksha.ProtoOutput _output) {
      // Unconditional, so an empty googlePlayUserId still produces key 1.
      _output.Write( 1u, googlePlayUserId);
      if (!string.IsNullOrEmpty(fullname))
        _output.Write( 2u, fullname);
      if (!string.IsNullOrEmpty(deviceToken))
        _output.Write( 3u, deviceToken);
      if (!string.IsNullOrEmpty(deviceCinta))
        _output.Write( 4u, deviceCinta);
    }
  }

  /// <summary>
  /// Request payload carried in BaseReq under key 109. It holds a list of Facebook ids, and its
  /// answer arrives in BaseResp under key 306.
  /// </summary>
  public class ReqGetClidesByFacebook : global::raksha.ProtoItem {

    /// <summary>
    /// Starts as an empty array rather than null, so a message with no key 1 still yields a usable
    /// zero-length array.
    /// </summary>
    public string[] facebookIds = new string[0];

    protected override void ReadKey(int _key, global::raksha.ProtoInput _input) {
      switch (_key) {
        case 1: {
          // The assignment replaces the whole array. A second key 1 discards the earlier array
          // instead of appending to it.
          facebookIds = _input.ReadStrings();
          break;
        }
        default: _input.Skip(); break;
      }
    }

    public override void Write(global::raksha.ProtoOutput _output) {
      // The array is passed to Write unconditionally, with no length check, unlike the optional
      // string fields.
      _output.Write( 1u, facebookIds);
    }
  }

  /// <summary>
  /// Lookup request carried in BaseReq under key 804. It sends a key type and key every time, and
  /// cinta only when non-empty.
  /// </summary>
  public class ReqGetIdentity : global::raksha.ProtoItem {

    /// <summary>
    /// No initialiser or attribute, so the field starts at the LookupKeyType member with numeric
    /// value 0 and is written even then.
    /// </summary>
    public LookupKeyType type;

    public string key = string.Empty;

    [global::System.ComponentModel.DefaultValue("")]
    public string cinta = string.Empty;

    protected override void ReadKey(int _key, global::raksha.ProtoInput _input) {
      switch (_key) {
        case 1: {
          type = (LookupKeyType)(int)_input.ReadUint();
          break;
        }
        case 2: {
          key = _input.ReadString();
          break;
        }
        case 3: {
          cinta = _input.ReadString();
          break;
        }
        default: _input.Skip(); break;
      }
    }

    public override void Write(global::raksha.ProtoOutput _output) {
      // Keys 1 and 2 are always written, even when key is empty. Only key 3 depends on its
      // content.
      _output.Write( 1u, (uint)type);
      _output.Write( 2u, key);
      if (!string.IsNullOrEmpty(cinta))
        _output.Write( 3u, cinta);
    }
  }
}

#pragma warning restore 1591
