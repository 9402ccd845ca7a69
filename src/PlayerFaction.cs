/*
 * Holds the player's faction and that faction's sound config as a profile component. Setting a
 * faction on a parented component also brings the avatar flag and troop list in line with it.
 * Loading resolves the stored faction id through the shared config and, for the session's own
 * profile, records it in device settings. Saving writes the id back, or an empty string when no
 * faction is set.
 */
using System.Linq;
using com.torvinex.wolf.config;
using comms;
using UnityEngine;

/// <summary>
/// Data relating to the player faction and the title for the player
/// </summary>
public class PlayerFaction : PlayerComponent
{
    public PlayerFaction() : base()
    {
    }

    public FactionConfig Faction { get; private set; }
    public FactionSFXConfig SFXConfig { get; private set; }

	public override void SetParent(PlayerProfile profile)
	{
		base.SetParent(profile);
	}

    public bool HasFaction()
    {
        return Faction!=null;
    }

	/// <summary>
	/// Faction is assigned before anything else so that the flag check and the troop pruning below
	/// see the new faction.
	/// </summary>
	public void SetFaction(FactionConfig faction)
	{
		Faction = faction;

		// Without a parent profile, only the faction fields change and no flag or troop work is
		// done.
		if (Profile != null)
		{
			CheckAvatarFaction();
			Profile.Troops.PruneInvalidTroops();
			Profile.Troops.EnsureDefaultTroops();
		}

		if (Faction!=null)
		{
			SFXConfig = faction.sfxConfig;
		}
    }

    /***********************************************************
     * Serialize
     **********************************************************/
    public override void PopulateToTO(com.torvinex.wolf.model.PlayerTO to)
    {
        base.PopulateToTO(to);
        if (to.profile == null)
        {
            to.profile = new com.torvinex.wolf.model.ProfileTO();
        }
        // PopulateFromTO reads an empty id back as no faction.
        to.profile.faction = (Faction == null) ? string.Empty : Faction.id;
    }

    public override void PopulateFromTO(com.torvinex.wolf.model.PlayerTO to)
    {
        base.PopulateFromTO(to);
        if (to!=null && to.profile!=null && !string.IsNullOrEmpty(to.profile.faction))
        {
            Faction = Config.Shared.GetFactionConfigById(to.profile.faction);
        }
        else
        {
            Faction = null;
        }

        // Only the local player's own profile updates the stored last faction; other loaded
        // profiles leave it alone.
        if(Session.HasProfile && Profile == Session.Instance.Profile)
        {
            DeviceSettings.LastFaction = Faction;
        }
        
        if(Faction!=null)
        {
            SFXConfig = Faction.sfxConfig;
        }
    }

    /// <summary>
    /// Keeps the current flag only when its avatar template belongs to the current faction. A
    /// missing flag, an unknown avatar or another faction leads to a new random flag for this
    /// faction.
    /// </summary>
    private void CheckAvatarFaction()
    {
        if(Profile != null && Profile.Info != null)
        {
            if(Profile.Info.Flag != null)
            {
                AvatarTemplate template = Config.Shared.GetAvatarById(Profile.Info.Flag.avatar_id);
                if(template != null && template.faction != null)
                {
					if(template.faction == Faction)
					{
						return;
					}
                }
            }
            PersonalFlag flagChoice = ConfigUtils.RandomPersonalFlagForFaction(Profile.Clide, Faction);

			// For the local player the flag change goes through a queued command; other profiles
			// are changed in place.
			if (Profile == Session.Instance.Profile)
			{
				SetPersonalFlagCommand.CreateAndEnqueue(flagChoice);
			}
			else
			{
				Profile.Info.SetPersonalFlag(flagChoice);
			}
        }
    }

	public void AssignRandom()
	{
		var factions = Config.Shared.factionConfigs.ToList();
		if (factions.Count > 0)
		{
			// The int overload of Random.Range excludes its upper bound. With three factions, a
			// draw of 500000 gives index 500000 % 3 = 2.
			int index = Mathf.Abs(Random.Range(0, 1000000)) % factions.Count();
			SetFaction(factions.ElementAt(index));
		}
	}

    public bool HasSFX()
    {
        return this.SFXConfig!=null;
    }
}
