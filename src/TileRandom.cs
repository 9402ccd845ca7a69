using com.torvinex.wolf.config;

/// <summary>
/// The world's random generator: SARandom's deterministic sequence, counting its draws. State can
/// be saved and put back (see WorldDeterminism); Count is the number of draws made, written into
/// the determinism logs. While Allowed is false a draw still returns a value but is reported,
/// since a draw made outside the world's tick would make a replay drift from the original battle.
/// </summary>
public class TileRandom : SARandom
{
	public int Count { get; private set; }
	public bool Allowed = true;

	public TileRandom(params int[] state) : base(state)
	{
	}

	public void SetDebugCount(int count)
	{
		Count = count;
	}

	protected override int GetNext()
	{
		if (!Allowed) {
			Logger.WarnCh(LogChannels.TileWorld, "TileRandom drawn while not allowed.\n" + System.Environment.StackTrace);
		}
		Count++;
		return base.GetNext();
	}

	/// <summary>
	/// A value in the range; a null range gives 0.
	/// </summary>
	public float GetValue(FloatRange range)
	{
		if (range == null) {
			return 0f;
		}
		return range.max > range.min ? Range(range.min, range.max) : range.min;
	}
}
