/*
 * Holds per-entity stat display options and effect adjustments. The multipliers default to 1 and
 * the health addition defaults to 0.
 */
using com.torvinex.wolf.config;

public class EntityStatSettings {
	public enum SubStateDisplayType {Unroll, ToolTip, Hide, MainStat}
	public SubStateDisplayType SubstatDisplay = SubStateDisplayType.Unroll;

	public TileEntity Entity;
	public float EffHealthAdd;
	public float EffDmgMulti = 1f;
	public float EffCastSpeedMulti = 1f;
	public float EffWalkSpeedMulti = 1f;
}
