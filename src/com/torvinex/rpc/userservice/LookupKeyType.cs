namespace com.torvinex.rpc.userservice {
	/// <summary>
	/// Kind of key a login looks the player up by. Zero is unset.
	/// </summary>
	public enum LookupKeyType {
		UnknownLookupKey = 0,
	}
}
