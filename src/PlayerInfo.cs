/*
 * Keeps the player's flag, league, level, switches and name-change count, reading and writing them
 * through the profile transfer objects and the shared extra data. On load the level is matched to
 * a config entry and the next entry is cached. For user profiles, each XP gain reported by the
 * parent's resource events checks whether the XP covers the next level; if it does, one level-up
 * command is queued. SetPlayerLevel then installs the new level, clears the queued mark and checks
 * again, so several level-ups can follow in a row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using comms;
using UnityEngine;

/// <summary>
/// General player data. Works outside of sessions.
/// </summary>
public class PlayerInfo : PlayerComponent
{
    /// <summary>
    /// On load, stored values of zero or less become 1.
    /// </summary>
    int Level = 1;
    public long previousOnlineTime;
    public int LeagueLevel;

    /// <summary>
    /// Cached config entries for the current level and the one after it. NextLevel stays null at
    /// the highest level in the config.
    /// </summary>
    PlayerLevel CurrentLevel;
    PlayerLevel NextLevel;

    /// <summary>
    /// Set while a level-up command waits in the queue, so further XP gains don't queue another
    /// one; it is cleared only when SetPlayerLevel receives a different level.
    /// </summary>
    bool levelUpIsQueued;

    public event Action<PersonalFlag> FlagUpdated;
    public event Action SwitchesChanged;
    public event Action LevelChanged;

    public PlayerInfo() : base()
    {
    }

    public PersonalFlag Flag { get; protected set; }

    /***********************************************************
     * Serialize
     **********************************************************/
    public override void PopulateFromTO(PlayerTO to)
    {
        base.PopulateFromTO(to);

        ProfileTO proTo = to.profile;
        
        Flag = proTo.flag;
        LeagueLevel = proTo.league;
        previousOnlineTime = proTo.previousOnlineTime;

        Level = (proTo.level<=0) ? 1 : proTo.level;
        // Linear search over the config levels; the first entry with a matching level number wins.
        foreach (PlayerLevel level in Config.Shared.playerLevels) {
            if (level.level == Level) {
                CurrentLevel = level;
                NextLevel = GetNextPlayerLevel(level);
                break;
            }
        }

        // If no entry matches, both cached entries keep their previous values, which are null on a
        // fresh component.
        if (CurrentLevel == null) {
            Logger.Error(ErrorCodes.Profile, "Unable to find PlayerLevel for level '" + Level + "' in the config.");
        }

        // Only user profiles check for a pending level-up on load.
        if (Profile is UserProfile)
        {
            CheckLevel();
        }
    }

    public override void PopulateToTO(PlayerTO to)
    {
        base.PopulateToTO(to);
        
        // Assumes to.profile is already set; this method does not create it.
        ProfileTO proTo = to.profile;
        proTo.flag = Flag;
        proTo.league = LeagueLevel;
        proTo.previousOnlineTime = previousOnlineTime;
        proTo.level = Level;
    }
    
    /***********************************************************
     * Data Members
     **********************************************************/
    public void SetPersonalFlag(PersonalFlag flag)
    {
        this.Flag = flag;

        if (this.FlagUpdated != null)
        {
            this.FlagUpdated(flag);
        }
    }

    public int NameChangesAvailable
    {
        get
        {
            return profileExtraTo.nameChangesAvailable;
        }
        set
        {
            profileExtraTo.nameChangesAvailable = value;
        }
    }

    public bool SetSwitch(string switchId, bool value, bool sendToServer = true)
    {
        // Every call with a true value logs the analytics event, even when the switch is already
        // present.
        if(switchId == "tutorialfinished")
        {
            if(value)
            {
                // Tutorial completed
                Analytics.TrackFBEvent("fb_mobile_tutorial_completion"); // http://developers.facebook.com/docs/reference/ios/current/constant/FBAppEventNameCompletedTutorial/
            }
        }

        // Only a real change edits the array, raises SwitchesChanged and sends. Setting a present
        // switch to true, or an absent one to false, returns false and does nothing more.
        bool exists = ArrayUtils.Contains(this.profileExtraTo.switches, switchId);
        bool changed = (value!=exists);
        if(changed)
        {
            if(value)
            {
                ArrayUtils.AddToArray(ref profileExtraTo.switches, switchId);
            }
            else
            {
                ArrayUtils.RemoveFromArray(ref profileExtraTo.switches, switchId);
            }

			if (this.SwitchesChanged != null)
            {
                this.SwitchesChanged();
            }

            if(sendToServer)
			{
				Profile.SendSwitches();
			}
        }
        return changed;
    }

    public bool HasSwitch(string switchId)
    {
        return ArrayUtils.Contains(this.profileExtraTo.switches, switchId);
    }

    public int TutorialGroup
    {
        get
        {
			// A positive override from game features replaces the stored tutorial group; zero or
			// less falls through to the stored value.
			if(GameFeatures.Instance.Features_OverrideTutorialGroup > 0) //for some testing and debug purposes
			{
				return GameFeatures.Instance.Features_OverrideTutorialGroup;
			}
			
			return this.profileExtraTo.tutorialGroup;
        }
    }

    /***********************************************************
     * Account name
     **********************************************************/

    // Other places call this to make sure they used consistent cropping algorithm (ie also CharUtils.IsValidNameInput)
    public static string CropName(string name)
    {
        // Trims first, then cuts the name to the configured maximum so that only its first
        // characters remain; null is returned unchanged.
        if (name != null)
        {
            name = name.Trim();
            
            if (name.Length > Config.Shared.globals.maxPlayerName)
            {
                name = name.Substring(0, (int)Config.Shared.globals.maxPlayerName);
            }
            
        }
        return name;
    }

    // This may or may not crop the name, but this returns the verdict on the cropped name
    public static bool IsNameValid(string name)
    {
        // The minimum is tested on the trimmed length but the maximum on the raw length, so
        // surrounding spaces count toward the limit.
        return name != null
            && name.Trim().Length >= Config.Globals.minPlayerName
            && name.Length          <= Config.Shared.globals.maxPlayerName
            && CharUtils.IsValidNameInput(name);
    }

    public void SetVersionSwitch()
    {
        // Matches switches such as client-version-1-4, where both parts are digits.
        var regex = "^" + Regex.Escape("client-version-") + @"\d+-\d+$";
        var matches = this.profileExtraTo.switches.Where(switchId => Regex.IsMatch(switchId, regex));
        var both = new List<string>(matches);

        // The first two dot-separated parts of the bundle version make up the desired switch, so
        // 2.7.1 yields client-version-2-7.
        string[] versionBits = AppVersion.Bundle.Split('.');

        string major = versionBits.ElementAtClamped(0);
        string minor = versionBits.ElementAtClamped(1);

        string desired = "client-version-"+major+"-"+minor;

        bool changed = false;

        // Stale version switches are removed and the desired one added without sending each
        // change, so at most one SendSwitches call follows.
        foreach(string switchId in both)
        {
            if(switchId!=desired)
            {
                if (SetSwitch(switchId, false, false))
                {
                    changed = true;
                }
            }
        }

        if (SetSwitch(desired, true, false))
        {
            changed = true;
        }

        if (changed)
        {
            Profile.SendSwitches();
        }
    }

    /*****************************************************************************/
    /* Leveling
    /****************************************************************************/
    public static PlayerLevel GetNextPlayerLevel(PlayerLevel currentLevel)
    {
        // Returns the config entry one level higher, or null when none exists, which means the
        // current level is the top one.
        if (currentLevel == null) { return null; }

        int desiredLevel = currentLevel.level + 1;
        foreach (PlayerLevel level in Config.Shared.playerLevels)
        {
            if (level.level == desiredLevel)
            {
                return level;
            }
        }
        return null;
    }

    private void CheckLevel()
    {
        if (NextLevel == null)
        {
            NextLevel = GetNextPlayerLevel(CurrentLevel);
        }

        // see if the player has enough XP to level up, if so, execute a server command to do so.
        if (NextLevel != null && !levelUpIsQueued && NextLevel.level > this.Level)
        {
            // Compares the XP resource with the next level's xpRequired alone, the same ratio that
            // GetXpAsProportionOfNextLevel reports.
            Resource xpResource = ConfigUtils.CreateResource(ResourceType.PlayerXp, NextLevel.xpRequired);
            if (Profile.Resources.CanAfford(xpResource))
            {
                levelUpIsQueued = true;
                // The queued lambda reads CurrentLevel and NextLevel when it runs, not when it is
                // queued.
                Session.Instance.Queues.QueueNonBattle(() =>
                {
                    UpdatePlayerLevelCommand.CreateAndEnqueue(CurrentLevel, NextLevel);
                });
            }
        }
    }

    public float GetXpAsProportionOfNextLevel()
    {
        if (NextLevel == null)
        {
            NextLevel = GetNextPlayerLevel(CurrentLevel); // XP Amount continously updates
        }
        if (NextLevel != null)
        {
            int currentXp = Profile.Resources.Get(ResourceType.PlayerXp);
            int xpRequired = NextLevel.xpRequired;
            // For example, 150 XP against a requirement of 200 gives 0.75. At the top level there
            // is no requirement and the result is 0.
            return currentXp / (float)xpRequired;
        }

        return 0;
    }

    public void SetPlayerLevel(PlayerLevel newLevel)
    {
        // A null entry or the same entry is ignored, so repeated confirmations of one level don't
        // raise LevelChanged again.
        if (newLevel != null && newLevel != CurrentLevel)
        {
            levelUpIsQueued = false;
            CurrentLevel = newLevel;
            NextLevel = GetNextPlayerLevel(newLevel);
            Level = newLevel.level;
			NotifyPlayerLevelChange();

            // check if the player has XP for the next level.
            CheckLevel();
        }
    }

    private void NotifyPlayerLevelChange()
    {
        if (LevelChanged != null)
        {
            LevelChanged();
        }
    }

    public int GetLevel()
    {
        return Level;
    }

    private void HandleResourceChanged(ResourceType type, int amount, int diff)
    {
        // Only XP increases on a user profile trigger a check; spending XP or changing other
        // resources does not.
        if (Profile is UserProfile && type == ResourceType.PlayerXp && diff > 0)
        {
            CheckLevel();
        }
    }

    public override void SetParent(PlayerProfile profile)
    {
        // Unhooks from the previous parent's resources before hooking into the new parent's, so a
        // re-parented component receives events from one profile only.
        if (Profile != null)
        {
            Profile.Resources.Changed -= HandleResourceChanged;
        }
        base.SetParent(profile);
        Profile.Resources.Changed += HandleResourceChanged;
    }

    /// <summary>
    /// Without cumulative, currentXP is the XP resource alone and nextXP is the next requirement.
    /// With cumulative, the requirements of every level up to the current one are added to both.
    /// Example: at level 2, with requirements of 0 and 100 for levels 1 and 2, 200 for level 3 and
    /// 50 XP held, the result is 150 and 300. At the top level nextXP stays -1.
    /// </summary>
    public void GetCurrentAndNextXP(out int currentXP, out int nextXP, bool cumulative)
    {
        currentXP = 0;
        nextXP = -1; // xp not required because max level.
        if (cumulative)
        {
            foreach (PlayerLevel level in Config.Shared.playerLevels)
            {
                if (level.level <= Level)
                {
                    currentXP += level.xpRequired;
                }
            }
        }
        if (NextLevel != null)
        {
            nextXP = currentXP + NextLevel.xpRequired;
        }

        // This XP comes from the session's own profile, not from the parent profile.
        currentXP += Session.Instance.Profile.Resources.Get(ResourceType.PlayerXp);
    }
}
