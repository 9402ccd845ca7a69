/// <summary>
/// The strength of a player's village: its defence is the defensive value of every standing
/// building of the village's owner; its offence is the power of the strongest squad that owner
/// can field.
/// </summary>
public static class PowerLevel
{
	public static float GetDefensivePower(TileWorld world)
	{
		float power = 0f;
		EntityOwner owner = world.DefensiveOwner;
		world.Entities.ForEachBuilding(building => {
			if (building.Owner == owner) {
				power += building.TemplateAsBuilding.defensiveValue;
			}
			return true;
		});
		return power;
	}

	public static float GetTroopPower(TileWorld world)
	{
		WorldPlayerInfo defender = world.Setup.Defender;
		return defender == null || defender.Profile == null ? 0f : defender.Profile.Troops.GetMaxSquadPower();
	}

	public static float GetOffensivePower(TileWorld world)
	{
		return GetTroopPower(world);
	}
}
