namespace com.torvinex.rpc.userservice {
	/// <summary>
	/// How a player signs in. Zero is unset, so an absent key reads as UNKNOWN.
	/// </summary>
	public enum LoginBy {
		UNKNOWN = 0,
		CINTA = 1,
		FACEBOOK = 2,
		GAME_CENTER = 3,
		GOOGLE_PLAY = 4,
	}
}
