namespace com.torvinex.rpc.userservice {
	/// <summary>
	/// Outcome of a user service request. Zero is unset.
	/// </summary>
	public enum ReqRepStatus {
		UnknownReqRepStatus = 0,
	}
}
