/*
 * Holds one alliance's identity and level, and passes transfer-object data to its perks, info,
 * members and projects parts, which are added to a shared component list in that order.
 * PopulateFromTO and PopulateToTO walk that list, so every component reads from or writes into the
 * same AllianceTO. An incoming TO is applied only if it is not older than the last one applied.
 */
using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using UnityEngine;

public class Alliance
{
    /// <summary>
    /// Starts at -1, so any TO with a non-negative modifyTime passes the age check in
    /// PopulateFromTO.
    /// </summary>
    private long ModifiedTime = -1; // Updated when AllianceTO ModifiedTime is changed
    private int memberCount;
    private readonly List<IAllianceComponent> Components = new List<IAllianceComponent>();

	public Alliance(string allianceId, string allianceName, bool localOnly = false)
	{
		Id = allianceId;
        Name = allianceName;
        Snapshot = localOnly;
        Add(Perks = new AlliancePerks());
        Add(Info = new AllianceInfo(this));
        Add(Members = new AllianceMembers(this));
        Add(Projects = new AllianceProjects(this));
	}

    public string Id { get; private set; }
    public string Name { get; private set; }
    public int NameId { get; private set; }
    /// <summary>
    /// Example: Name "Wolves" with NameId 12 gives "Wolves#12"; a NameId of 0 or less gives just
    /// "Wolves".
    /// </summary>
    public string UniqueName { get { return Name + (NameId > 0 ? "#" + NameId : String.Empty); }}
    
    public int Level { get; private set; }
    public bool Snapshot { get; private set; }
    
    public AllianceInfo Info { get; private set; }    
    public AllianceMembers Members { get; private set; }
    public AllianceProjects Projects { get; private set; }
    public AlliancePerks Perks { get; private set; }

    private void Add(IAllianceComponent component)
    {
        Components.Add(component);
    }

    // For now the allianceMembers holds the AllianceMember object which handles this information
    public AllianceMember FindPlayerMembership()
    {
        // Returns null when the session player's Clide is not in the loaded member list.
        return this.Members.Find(Session.Instance.Profile.Clide);
    }

    public void PopulateFromTO(AllianceTO to)
    {
        long modifiedTime = (long)to.modifyTime;
        // Equal timestamps are applied again; only strictly older data is dropped, and then
        // nothing, including the components, is touched.
        if (this.ModifiedTime <= modifiedTime)
        {
            this.Id = to.id;
            this.Name = to.name;
            this.ModifiedTime = modifiedTime;
            this.Level = to.level;
            Components.ForEach(c => c.PopulateFromTO(to));
            this.NameId = to.nameId;
            this.memberCount = to.membersCount;
        }
    }

    public AllianceTO PopulateToTO()
    {
        AllianceTO to = new AllianceTO();
        to.id = this.Id;
        to.name = this.Name;

        Components.ForEach(c => c.PopulateToTO(to));
        return to;
    }

    public void TrackContestEvent(string eventName, Dictionary<string, string> parameters)
    {
        Analytics.TrackEvent(eventName, parameters);
    }

    public void IncreaseFame(int famePoints)
    {
        this.Level += famePoints;

        if(Info != null)
		{
            Info.IncreaseFame(famePoints);
        }
    }

    public FactionConfig GetFactionConfig()
    {
	    if (this.Info != null && this.Info.Faction != null)
	    {
            return Config.Shared.GetFactionConfigById(this.Info.Faction.id);
        }

	    return null;
    }

    public int GetMemberCount()
    {
        // Uses the live list size once members are loaded; before that, it falls back to
        // membersCount from the last applied TO.
        return (Members != null && Members.Loaded) ? Members.Count : this.memberCount;
    }
}
