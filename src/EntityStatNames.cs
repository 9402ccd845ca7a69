/*
 * Defines the string keys that name entity stats and builds the default key list for a template.
 */
using System.Collections.Generic;
using com.torvinex.wolf.config;

public static class EntityStatNames
{
	public const string HEALTH_PREFIX = "stat-health-";
	public const string WALK_SPEED = "stat-speed";
	public const string CAST_SPEED = "stats-att-speed";
	public const string DPS = "stats-att-dps";
	public const string DAMAGE = "stats-cat-damage";
	public const string DAMAGE_SINGLE = "stats-att-dmg";
	public const string DAMAGE_SPLASH = "stats-att-splashdmg";
	public const string RANGE = "stats-att-range";
	public const string HEALING = "stats-att-heal";
	public const string HEAL_PER_SEC = "stats-att-healpersec";

	/// <summary>
	/// Returns five keys in fixed order. The first is a health key built from the template's
	/// runtime type name with "Template" removed and lowercased, so HeroTemplate gives
	/// "stat-health-hero". Then come heal per second, DPS, range and walk speed.
	/// </summary>
	public static List<string> GetDefaultStats(EntityTemplate template)
	{
		List<string> stats = new List<string>();
		stats.Add(HEALTH_PREFIX + template.GetType().Name.Replace("Template", string.Empty).ToLower());

		stats.Add(HEAL_PER_SEC);
		stats.Add(DPS);

		stats.Add(RANGE);
		stats.Add(WALK_SPEED);

		return stats;
	}
}
