using com.torvinex.wolf.config;

/// <summary>
/// The world's own random generator: two 32 bit multiply-with-carry halves, so the same start
/// state always gives the same sequence on every machine. State can be saved and put back (see
/// WorldDeterminism); Count is the number of draws made, written into the determinism logs.
/// While Allowed is false a draw still returns a value but is reported, since a draw made outside
/// the world's tick would make a replay drift from the original battle.
/// </summary>
public class TileRandom
{
	private uint z;
	private uint w;

	public int Count { get; private set; }
	public bool Allowed = true;

	public TileRandom(int seed = 362436069, int seed2 = 521288629)
	{
		State = new int[] { seed, seed2 };
	}

	public int[] State {
		get {
			return new int[] { (int)z, (int)w };
		}
		set {
			// A zero half would stay zero for ever, so it is moved off zero.
			z = (uint)value[0] == 0 ? 1u : (uint)value[0];
			w = (uint)value[1] == 0 ? 1u : (uint)value[1];
		}
	}

	public void SetDebugCount(int count)
	{
		Count = count;
	}

	private uint Next()
	{
		if (!Allowed) {
			Logger.WarnCh(LogChannels.TileWorld, "TileRandom drawn while not allowed.\n" + System.Environment.StackTrace);
		}
		Count++;
		z = 36969u * (z & 65535u) + (z >> 16);
		w = 18000u * (w & 65535u) + (w >> 16);
		return (z << 16) + w;
	}

	/// <summary>
	/// A value from 0 up to, but not including, 1.
	/// </summary>
	public float GetFloat()
	{
		return (Next() >> 8) * (1f / 16777216f);
	}

	/// <summary>
	/// From min up to, but not including, max; max at or below min gives min.
	/// </summary>
	public int Range(int min, int max)
	{
		if (max <= min) {
			return min;
		}
		return min + (int)(Next() % (uint)(max - min));
	}

	public float Range(float min, float max)
	{
		return min + GetFloat() * (max - min);
	}

	/// <summary>
	/// True with the given chance: 0 or less never, 1 or more always.
	/// </summary>
	public bool Chance(float chance)
	{
		return GetFloat() < chance;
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
