/*
 * Groups an entity stat's current value with its minimum and maximum.
 */
using com.torvinex.wolf.config;

public class EntityStatWithMinMax {
	public EntityStat current, min, max;
}
