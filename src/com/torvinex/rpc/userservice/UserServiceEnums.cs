namespace com.torvinex.rpc.userservice {
  /// <summary>
  /// Kind of a user service request (BaseReq.type, echoed in BaseResp.type). Each value is the key
  /// its payload travels under in BaseReq.
  /// </summary>
  public enum ReqRepType {

    UnknownReqRepType = 0,

    AllInOneLogin = 112,

    RecoverLogin = 808
  }

  /// <summary>
  /// Zero means no status was set; BaseResp leaves it off the wire.
  /// </summary>
  public enum ReqRepStatus {

    UnknownReqRepStatus = 0
  }

  /// <summary>
  /// Which identity a login is keyed on. UNKNOWN is not the zero value, so fields that must start
  /// unset are initialised to it.
  /// </summary>
  public enum LoginBy {

    CINTA = 0,

    GAME_CENTER = 1,

    GOOGLE_PLAY = 2,

    FACEBOOK = 3,

    UNKNOWN = 4
  }

  /// <summary>
  /// Zero is the unset lookup key, which ReqLogin leaves off the wire.
  /// </summary>
  public enum LookupKeyType {

    UnknownLookupKey = 0
  }
}
