/*
 * Holds one player's profile state (name, login times, stored resources, alliance membership,
 * village world and extra settings) and converts it to and from the PlayerTO transfer object. The
 * constructor registers five components: info, perks, troops, faction and squads. PopulateToTO and
 * PopulateFromTO fill the profile's own fields, then hand the TO to each component in registration
 * order. PopulateFromTO ends with a FinishedPopulatingFromTo pass once the alliance and world are
 * in place. Alliance membership goes through a setter that moves event subscriptions and raises
 * AllianceMembershipChanged, and the Send methods enqueue server commands built from the current
 * extra-settings and notification objects.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using JsonFx.Json;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using comms;

public class PlayerProfile
{
    public string Clide;
    private string _name;
    public long RegistrationTime;
    public long LastLoginTime;
    public readonly PlayerInfo Info;
    public readonly PlayerTroops Troops;
    public readonly PlayerPerks Perks;
    public readonly PlayerFaction Faction;
    public readonly PlayerSquads Squads;
    private com.torvinex.wolf.model.ProfileExtraTO _profileExtraTo;
    private com.torvinex.wolf.model.SnsPreferenceTO _snsPreferenceTo;
    private AllianceMember allianceMembership;
    public readonly StoredResources Resources = new StoredResources();
    public string[] ClaimedTutorialGiftIds = new string[0];
    /// <summary>
    /// Components in registration order; PopulateToTO, PopulateFromTO, FinishedPopulatingFromTo and
    /// DisposeComponents all walk this list.
    /// </summary>
    private readonly List<IPlayerComponent> components = new List<IPlayerComponent>();
    
    public PlayerProfile()
    {
        Resources.SoftCappedResources.Add(ResourceType.Stones);

        // Each component is created, stored in its readonly field and registered in one
        // expression, so the field and the list entry are the same instance.
        AddComponent(Info = new PlayerInfo());
        AddComponent(Perks = new PlayerPerks());
        AddComponent(Troops = new PlayerTroops());
        AddComponent(Faction = new PlayerFaction());
        AddComponent(Squads = new PlayerSquads());
    }

    public event Action NameChanged;

    public string Name
    {
        // Never returns null: an unset name reads as the empty string.
        get { return _name ?? string.Empty; }
        set
        {
            // Setting an equal value does nothing. A changed name sets NameId to -1 until a new
            // one is assigned, then raises NameChanged; going from unset to the empty string
            // counts as a change.
            if (_name != value)
            {
                _name = value;
                NameId = -1;
                if (NameChanged != null)
                    NameChanged();
            }
        }
    }
    
    public int NameId { get; private set; }
    
    public string UniqueName
    {
        // Joins name and id with '#', e.g. Name "Scout" with NameId 12 gives "Scout#12", and right
        // after a rename "Scout#-1".
        get { return string.Concat(Name, "#", NameId); }
    }

    public Alliance Alliance
    {
        get { return AllianceMembership == null ? null : AllianceMembership.Alliance; }
    }

    public bool InAlliance
    {
        get { return AllianceMembership != null; }
    }

    public TileWorld World { get; private set; }

    public bool IsFemale
    {
        get { return ConfigUtils.IsFemale(Info.Flag, Clide); }
    }

    protected void AddComponent(IPlayerComponent component)
    {
        components.Add(component);
        component.SetParent(this);
    }

    
    /// <summary>
    /// Created on first read, so callers going through this property never get null.
    /// </summary>
    public com.torvinex.wolf.model.ProfileExtraTO profileExtraTo
    {
        get
        {
            if (_profileExtraTo == null)
            {
                _profileExtraTo = new com.torvinex.wolf.model.ProfileExtraTO();
            }
            return _profileExtraTo;
        }
        set
        {
            _profileExtraTo = value;
        }
    }
    
    public com.torvinex.wolf.model.SnsPreferenceTO snsPreferenceTO
    {
        get
        {
            if (_snsPreferenceTo == null)
            {
                _snsPreferenceTo = new com.torvinex.wolf.model.SnsPreferenceTO();
            }
            return _snsPreferenceTo;
        }
        set
        {
            _snsPreferenceTo = value;
        }
    }

    /// <summary>
    /// Builds a fresh PlayerTO from the profile's name, clide and resources, the alliance and this
    /// player's role id when in one, the village layout taken from World, and the extra data; each
    /// component then adds its own part. World must be set, since its Factory is read
    /// unconditionally.
    /// </summary>
    public virtual PlayerTO PopulateToTO()
    {
        ProfileTO profile = new ProfileTO {name = Name, clide = Clide};
        
        ArrayUtils.AddToArray(ref profile.resources, Resources.CreateTos());
        
        AllianceTO allianceTo = null;

        if (AllianceMembership != null)
        {
            allianceTo = AllianceMembership.Alliance.PopulateToTO();
            profile.allianceRole = AllianceUtils.GetRoleId(AllianceMembership.Role);
        }
        
        PlayerTO player = new PlayerTO
        {
            profile = profile, alliance = allianceTo, villageLayout = World.Factory.PopulateLayoutTO(null),
            profileExtra = _profileExtraTo
        };

        components.ForEach(c => c.PopulateToTO(player));

        return player;
    }

    public virtual void PopulateFromTO(PlayerTO to, bool loadVillage = true, bool snapshot = false)
    {
        // We can make up a profile from the (potentially small) PlayerTO while possibly displaying only a small subset 
        // info. This can happen when VIP viewing another player's data or when we're just downloading basic player
        // property info (like their avatars).
        if (to.profile == null)
        {
            to.profile = new ProfileTO();
        }
        
        var prof = to.profile;
	    
        if (prof != null)
        {
            // Name is assigned before NameId because the Name setter resets NameId to -1; in the
            // other order a renamed profile would lose the loaded id.
            Name = prof.name;
            Clide = prof.clide;
            Resources.Set(prof.resources);
            NameId = prof.nameId;
            RegistrationTime = prof.registrationTimestamp;
            LastLoginTime = prof.lastLoginTimestamp;
            Analytics.AttributeClide(prof.clide);
        }
        
        // Missing extra data is replaced in the TO itself, so the profile and the components
        // populated below share one instance; PlayerSquads writes its migrated squad selections
        // into it.
        if (to.profileExtra == null)
        {
            to.profileExtra = new com.torvinex.wolf.model.ProfileExtraTO();
        }
        profileExtraTo = to.profileExtra;

        snsPreferenceTO = to.snsPreference;
        ClaimedTutorialGiftIds = to.claimedTutorialGiftIds;

        // Components populate after the profile fields but before the alliance and world are set
        // up.
        components.ForEach(c => c.PopulateFromTO(to));
        
        if (to.alliance != null)
        {
            var allianceTo = to.alliance;
            // A snapshot gets a standalone Alliance, while a live load reuses or registers the
            // alliance by id in the session's shared collection.
            var member = snapshot 
                ? new Alliance(allianceTo.id, allianceTo.name, true) 
                : Session.Instance.Alliances.GetOrCreate(allianceTo.id, allianceTo.name);
            
            var role = AllianceUtils.GetRole(to.profile == null ? null : to.profile.allianceRole);
            member.Members.Add(this, role);
            member.PopulateFromTO(allianceTo);
        }
        else
        {
            // Read only when the player has no alliance; otherwise the earlier request value is
            // kept.
            MembershipRequest = to.membershipRequest;
        }
        
        if (to.villageLayout != null)
        {
            // With loadVillage false the layout is ignored and World keeps its earlier value.
            if (loadVillage)
            {
                var infos = new List<WorldPlayerInfo>();
                // The world is set up with this player as its only participant, at index 0.
                infos.Add(new WorldPlayerInfo(0, this, null));
                var canvasWorldSetup = new CanvasWorldSetup(to.villageLayout, infos);

                SetWorld(new TileWorld(canvasWorldSetup));
            }
        }

        // Runs last so components can rely on the alliance and world built above.
        components.ForEach(c => c.FinishedPopulatingFromTo());
    }

    protected void DisposeComponents()
    {
        foreach (var component in components) component.Dispose();
    }

    public AllianceMembershipRequestTO MembershipRequest { get; set; }
    public AllianceMember AllianceMembership
    {
        get { return allianceMembership; }

        set
        {
            // On a real change the old membership loses its change handler and is taken out of its
            // alliance's member list unless it already reports WasRemoved; the new one gets the
            // handler, then the virtual hook runs with the previous membership.
            if (allianceMembership != value)
            {
                var prevMembership = allianceMembership;
                
                if (allianceMembership != null)
                {
                    allianceMembership.Changed -= HandleMembershipChange;
                    if (!allianceMembership.WasRemoved)
                        allianceMembership.Alliance.Members.Remove(allianceMembership);
                }
                
                allianceMembership = value;

                if (value != null)
                    allianceMembership.Changed += HandleMembershipChange;
                
                OnAllianceMembershipChanged(prevMembership);
            }
        }
    }

    public event Action AllianceMembershipChanged;

    protected virtual void OnAllianceMembershipChanged(AllianceMember prevMembership)
    {
        if (AllianceMembershipChanged != null)
            AllianceMembershipChanged();
    }

    private void HandleMembershipChange(AllianceMember membership)
    {
        // Clears the membership once it reports removal; because WasRemoved is then true, the
        // setter skips removing it from the alliance a second time.
        if (membership.WasRemoved)
            AllianceMembership = null;
    }

    public virtual void SetWorld(TileWorld world)
    {
        World = world;
    }

    public EntityOwner EntitiesOwner
    {
        // Null while there is no world.
        get { return World == null ? null : World.DefensiveOwner; }
    }

    public int CastleLevel
    {
        // Falls back to 2 when there is no world or defensive owner.
        get { return EntitiesOwner != null ? EntitiesOwner.CastleLevel : 2; }
    }

    public virtual void SendSwitches()
    {
        
    }

    public void SendPreviousBattleSetup()
    {
        // The Send methods read through the lazy properties, so they enqueue default values rather
        // than fail when no extra data was loaded.
        UpdatePreviousBattleSetupCommand.CreateAndEnqueue(profileExtraTo.squadSelections);
    }
    
    public void SendDisabledNotifications()
    {
        UpdateDisabledNotificationsCommand.CreateAndEnqueue(snsPreferenceTO.disabledNotifications);
    }

    public void SendRateGame()
    {
        UpdateRateGameCommand.CreateAndEnqueue(profileExtraTo.rateGameConfirmedTime, profileExtraTo.rateGameDismissedTime, profileExtraTo.rateGameClientVersion);
    }

    public void SendPushNotificationTimes()
    {
        UpdatePushNotificationTimesCommand.CreateAndEnqueue(profileExtraTo.pushNotificationConfirmedTime, profileExtraTo.pushNotificationDismissedTime);
    }
}
