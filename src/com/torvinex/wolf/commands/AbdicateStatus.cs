namespace com.torvinex.wolf.commands {
	/// <summary>
	/// Outcome of an abdicate request. Zero is unset.
	/// </summary>
	public enum AbdicateStatus {
		UnknownAbdicateStatus = 0,
		OkAbdicateStatus = 1,
	}
}
