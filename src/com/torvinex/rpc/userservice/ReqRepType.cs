namespace com.torvinex.rpc.userservice {
	/// <summary>
	/// Kind of user service request; each value is the key its request and response are nested
	/// under in BaseReq and BaseResp. Zero is unset.
	/// </summary>
	public enum ReqRepType {
		UnknownReqRepType = 0,
		AllInOneLogin = 112,
		RecoverLogin = 808,
	}
}
