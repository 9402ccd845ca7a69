namespace com.torvinex.rpc.userservice {
	/// <summary>
	/// Kind of user service request; each value is the key its request and response are nested
	/// under in BaseReq and BaseResp. Zero is unset.
	/// </summary>
	public enum ReqRepType {
		UnknownReqRepType = 0,
		Login = 102,
		GetClidesByFacebook = 109,
		AllInOneLogin = 112,
		AttachFacebook = 800,
		AttachGameCenter = 802,
		GetIdentity = 804,
		AttachDeviceCintaToken = 806,
		AttachGooglePlay = 807,
		RecoverLogin = 808,
		ValidateAuthToken = 809,
	}
}
