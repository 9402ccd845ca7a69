/*
 * Describes one building type's gain when the castle levels up.
 */
using com.torvinex.wolf.config;

public class BuildingCastleUnlock
{
	public BuildingTemplate template;
	/// <summary>
	/// Extra copies allowed, as the next castle level's maximum minus the current one.
	/// </summary>
	public int AddCount;
	public bool IsNew = false;
	public bool ChangedLevel = false;
}
