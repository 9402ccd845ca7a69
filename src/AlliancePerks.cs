/*
 * Loads an alliance's perk ids from its transfer object, writes nothing back, and derives the
 * member cap from the configured global maximum and any member-cap-add perks.
 */
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

public class AlliancePerks : PerksCollection, IAllianceComponent
{
    public AlliancePerks() : base()
    {
    }

	public void PopulateFromTO (AllianceTO to)
	{
		this.Add(to.perkIds);
	}

	public void PopulateToTO (AllianceTO to)
	{
		
	}

    public uint GetMaxMembers()
    {
        return GetAddedValue(PerkModifierType.AllianceMemberCapAdd, Config.Shared.globals.allianceMaxMembers);
    }
}
