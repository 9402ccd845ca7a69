/*
 * Displays an alliance's league: a name, an icon and a row of progress markers, all taken from the
 * league-level config that matches the alliance's level. The Setup overloads turn an Alliance or
 * an AllianceTO into a level and an optional progress value, and all of them funnel into
 * Setup(int, int?). A null alliance becomes level -1 with no progress. With
 * automaticallyMyAlliance set, Start binds the component to the player's own alliance and
 * reapplies it whenever membership changes.
 */
using UnityEngine;
using com.torvinex.wolf.config;

public class AllianceLeagueInfo : MonoBehaviour
{
    [SerializeField]
    private bool automaticallyMyAlliance = false;

    [SerializeField]
    private UILabel leagueName;
    [SerializeField]
    private UISprite leagueIcon;
    [SerializeField]
    [Tooltip("Objects to turn on to indicate the progress through the league.")]
    private GameObject[] levelProgressFills;
    [SerializeField]
    [Tooltip("Empty objects that show potential progress ahead")]
    private GameObject[] levelProgressContainers;
    [SerializeField]
    [Tooltip("Should switching on the level progresses also turn on all the progress below it")]
    private bool levelProgressCumulativeFill = true;
    [SerializeField]
    [Tooltip("Should switching on the level progresses also turn on all the containers for the same level")]
    private bool levelProgressContainerWithFill = false;
    [SerializeField]
    public BooleanSwitcher CurrentSwitcher;
    [SerializeField]
    public BooleanSwitcher SelectedSwitcher;

    private int leagueLevel;

	void Start ()
    {
        // Subscribes and applies at once so the view is correct before the first membership
        // change; OnDestroy unsubscribes under the same condition.
        if(automaticallyMyAlliance && Session.HasProfile)
        {
            Session.Instance.Profile.AllianceMembershipChanged += AutoSetup;
            AutoSetup();
        }
	}

    void OnDestroy()
    {
        if(automaticallyMyAlliance && Session.HasProfile)
        {
            Session.Instance.Profile.AllianceMembershipChanged -= AutoSetup;
        }
    }

    private void AutoSetup()
    {
        Setup(Session.Instance.MyAlliance);
    }

    public int LeagueLevel
    {
        get
        {
            return leagueLevel;
        }
    }

    public void Setup(Alliance alliance)
    {
        int leagueLevel = alliance == null || alliance.Info == null ? -1 : alliance.Info.LeagueLevel;
        int? leagueLevelProgress = alliance == null || alliance.Info == null ? new int?() : alliance.Info.LeagueLevelProgress;

        Setup(leagueLevel, leagueLevelProgress);
    }

    public void Setup(com.torvinex.wolf.model.AllianceTO alliance)
    {
        int leagueLevel = alliance == null ? -1 : alliance.league;
        int? leagueLevelProgress = alliance == null ? new int?() : alliance.leagueProgress;

        Setup(leagueLevel, leagueLevelProgress);
    }

    public void Setup(int leagueLevel, int? leagueLevelProgress)
    {
        this.leagueLevel = leagueLevel;
        // When no config has this level (for example -1), name and icon stay disabled and
        // progressMax is 0, which turns every progress object off.
        LeagueLevelConfig leagueLevelConfig = ArrayUtils.Find(Config.Shared.leagueLevels,(LeagueLevelConfig ll) => { return ll.level == leagueLevel; });
        
        if (leagueName)
        {
            bool hasLeagueName = leagueLevelConfig != null && !string.IsNullOrEmpty(leagueLevelConfig.name);
            leagueName.enabled = hasLeagueName;
            if (hasLeagueName)
            {
                leagueName.text = Lang.Tran(leagueLevelConfig.name);
            }
        }

        if(leagueIcon)
        {
            bool hasLeagueIcon = leagueLevelConfig != null && leagueLevelConfig.icon != null;
            leagueIcon.enabled = hasLeagueIcon;
            if(hasLeagueIcon)
            {
                ResourceLoader.Instance.LoadInto(leagueIcon, leagueLevelConfig.icon);
            }
        }

        //LEVEL PROGRESS
        int progressMax = leagueLevelConfig == null ? 0 : leagueLevelConfig.maxProgress;
        // Loops to the longest of both arrays and the config maximum; indexes past an array's end
        // are skipped for that array.
        int highestCount = Mathf.Max(levelProgressFills == null ? 0 : levelProgressFills.Length,
            levelProgressContainers == null ? 0 : levelProgressContainers.Length, progressMax);

        for (int i = 0; i < highestCount; i++)
        {
            int progressLevel = i + 1;
            // Markers are one-based: index i is level i+1. Nothing lights up without a progress
            // value or beyond progressMax.
            bool fillActive = leagueLevelProgress.HasValue && progressLevel <= progressMax;
            // In cumulative mode, every marker at or below the progress is lit; otherwise only the
            // one equal to it. Example: with progress 2 and max 4, levels 1 and 2 fill in
            // cumulative mode, and only level 2 fills otherwise.
            fillActive = fillActive && (!levelProgressCumulativeFill ? progressLevel == leagueLevelProgress.GetValueOrDefault(0) && leagueLevelProgress.HasValue : (leagueLevelProgress.HasValue && !(progressLevel > leagueLevelProgress.Value)));
            bool containerActive = leagueLevelProgress.HasValue && progressLevel <= progressMax;
            // A container shows the steps still ahead (levels above the progress), plus the filled
            // ones when levelProgressContainerWithFill is set. Example: with progress 2 and max 4
            // and the flag off, containers show for levels 3 and 4 only.
            containerActive = containerActive && ((levelProgressContainerWithFill && fillActive != false) || (leagueLevelProgress.HasValue && progressLevel > leagueLevelProgress.Value));
            if (levelProgressFills != null && i < levelProgressFills.Length)
            {
                GameObjectUtils.SetActiveIfExists(levelProgressFills[i], fillActive);
            }
            if (levelProgressContainers != null && i < levelProgressContainers.Length)
            {
                GameObjectUtils.SetActiveIfExists(levelProgressContainers[i], containerActive);
            }
        }
    }
}
