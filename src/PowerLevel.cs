using System.Linq;

/// <summary>
/// Power scores of a world's defending player: the defensive power of the buildings, the power of
/// the strongest squad of the player's troops, and the offensive power made from it.
/// </summary>
public static class PowerLevel
{
	public static float GetDefensivePower(TileWorld world)
	{
		return world.Entities.IterateBuildings().Sum(b => b.TemplateAsBuilding.defensivePower);
	}

	public static int GetTroopPower(TileWorld world)
	{
		var owner = world.DefensiveOwner;
		if (owner == null || owner.PlayerInfo == null || owner.PlayerInfo.Profile == null || owner.PlayerInfo.Profile.Troops == null)
		{
			return 0;
		}
		return owner.PlayerInfo.Profile.Troops.GetMaxSquadPower();
	}

	public static float GetOffensivePower(TileWorld world)
	{
		return GetTroopPower(world);
	}
}
