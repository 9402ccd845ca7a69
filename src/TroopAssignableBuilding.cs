using com.torvinex.wolf.config;

/// <summary>
/// A building (the troop outpost) that a troop of its owner can be assigned to. Until a troop is
/// set here, the assignment is the one the owner's profile holds for this building's id.
/// </summary>
public class TroopAssignableBuilding : EntityComponent
{
	private TroopTemplate assignedTroop;
	private bool assignedTroopSet;

	public TroopTemplate GetAssignedTroop()
	{
		if (!assignedTroopSet) {
			PlayerProfile profile = Owner.PlayerInfo == null ? null : Owner.PlayerInfo.Profile;
			return profile == null || profile.Troops == null ? null : profile.Troops.GetTroopAssignedToBuilding(this);
		}
		return assignedTroop;
	}

	/// <summary>
	/// Null clears the assignment. The owner is told, so views can show the new troop.
	/// </summary>
	public void SetAssignedTroop(TroopTemplate troop)
	{
		assignedTroop = troop;
		assignedTroopSet = true;
		Owner.OnOwnedOutpostUpdated(this);
	}
}
