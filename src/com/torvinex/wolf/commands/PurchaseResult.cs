namespace com.torvinex.wolf.commands {
	/// <summary>
	/// Outcome of consuming a purchase; ACCEPTED is zero and is the default left off the wire.
	/// </summary>
	public enum PurchaseResult {
		ACCEPTED = 0,
		REJECTED = 1,
	}
}
