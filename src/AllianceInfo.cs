/*
 * Keeps an alliance's descriptive and competitive state (level, war record, honor, league,
 * faction, flag, motto and message of the day, verification) and copies it to and from an
 * AllianceTO as one of the alliance's components. Some fields only move forward or only change on
 * meaningful input, so partial server data does not wipe them. It also formats the join-type
 * label, raises FlagUpdated when the flag is set and fills an inline icon with the alliance name.
 */
using System;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using UnityEngine;

public class AllianceInfo : AllianceComponent
{
	public AllianceInfo(Alliance alliance) : base(alliance)
	{
	    this.Level = 1;
	    this.Type = AllianceTO.AllianceType.Closed;
	}

	public int Level { get; private set; }

    public int WarsWon { get; private set; }
    public int WarsFought { get; private set; }
    public int WarStreak { get; private set; }
    public int WarBestStreak { get; private set; }
    public int Honor { get; private set; }
    public FactionConfig Faction { get; private set; }
    public AllianceFlag Flag { get; private set; }

    public int MemberCount { get; private set; }

    public string Motto;
    public string MotD;
    public DateTime MotdDate;
    public int LeagueLevel;
    public int LeagueLevelProgress;
    public AllianceTO.AllianceType Type;
    public VerificationType Verification = VerificationType.NotVerified;

    public override void PopulateFromTO(AllianceTO to)
    {
		this.Type = to.type;

        // Ignore older data because the server only sends diffs
        if (to.level > this.Level)
        {
            this.Level = to.level;
        }
        if (to.warsWon > this.WarsWon)
        {
            this.WarsWon = to.warsWon;
        }
      
        // WarsFought is raised to at least WarsWon and is never read from the TO; for example,
        // with WarsWon 5 and WarsFought 3 it becomes 5.
        this.WarsFought = Math.Max(this.WarsWon, this.WarsFought);
        this.Honor = to.honor;
	    this.Flag = to.flag;
        this.LeagueLevel = to.league;
        this.LeagueLevelProgress = to.leagueProgress;
        this.Type = to.type;
        this.Motto = to.moto;
        this.MotD = to.motd;

        MemberCount = to.membersCount;

        this.Faction = Config.Shared.GetFactionConfigById(to.faction);
	    // A timestamp of 0 or less leaves the previous MotdDate in place.
	    if (to.motdTimestamp > 0)
	    {
            MotdDate = DateUtils.UnixTimeStampToDateTime(to.motdTimestamp);
	    }

        // Once verified, a later NotVerified value does not reset Verification.
        if (to.verification != VerificationType.NotVerified) 
        {
            this.Verification = to.verification;
        }
    }

    public override void PopulateToTO(AllianceTO to)
    {
        to.type = Type;
        to.level = Level;
        to.warsWon = WarsWon;
        to.honor = Honor;
        to.flag = Flag;
        to.league = LeagueLevel;
        to.leagueProgress = LeagueLevelProgress;
        to.type = Type;
        to.moto = Motto;
        to.motd = MotD;
        to.motdTimestamp = DateUtils.DateTimeToUnixMSTimestamp(MotdDate);
        to.verification = Verification;
        // A missing faction is written as a null id.
        to.faction = (this.Faction == null) ? null : this.Faction.id;
        to.membersCount = MemberCount;
    }

    public string GetOpenCloseString()
    {
        // Any type other than Open or ByRequest, including unknown values, is shown as Closed.
        if(Type == AllianceTO.AllianceType.Open)
		{
			return Lang.Tran("alliance-setting-open", "Open");
		}
        else if(Type == AllianceTO.AllianceType.ByRequest)
		{
			return Lang.Tran("alliance-setting-byrequest", "By Request");
		}
		else
		{
			return Lang.Tran("alliance-setting-closed", "Closed");
		}
    }

    public event Action<AllianceFlag> FlagUpdated;

    public void SetFlag(AllianceFlag flag)
    {
        Flag = flag;
        // Raised on every call, even when the same flag is set again.
        if (FlagUpdated != null)
        {
            FlagUpdated(flag);
        }
    }

    public void IncreaseFame(int famePoints)
    {
        Level += famePoints;
    }

    public void PopulateIconName(InlineIconSymbol iconName)
    {
        if(iconName)
		{
            // The verified icon is used only when the alliance is verified, the symbol has an
            // internal sprite and the UI config names an icon; otherwise the name is shown with no
            // icon.
            if (Verification != VerificationType.NotVerified && iconName.InternalIconSprite && Config.UIConfig.verifiedAllianceIcon != null)
            {
                ResourceLoader.Instance.LoadInto(iconName.InternalIconSprite, Config.UIConfig.verifiedAllianceIcon, true);
                iconName.Set(iconName.InternalIconSprite.spriteName, this.Alliance.Name);
            }
            else
            {
                iconName.Set(null, this.Alliance.Name);
            }
        }
    }

	public LeagueLevelConfig GetLeagueLevelConfig()
	{
		return ArrayUtils.Find(Config.Shared.leagueLevels, ll => ll.level == LeagueLevel);
	}
}
