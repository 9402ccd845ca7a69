/*
 * Renders one quest entry: title and description labels, icon, progress, reward symbols, and
 * buttons whose visibility follows the quest's status from the session. Awake wires the buttons
 * and remembers the icon's initial sprite and atlas so Setup can restore them for quests without
 * an icon. Setup may be called again to reuse the item for another quest; completed quests get
 * only the completed view, while the others also get progress, highlight keys and rewards. Claim
 * and Show Me clicks are forwarded with the current quest to OnClaimClicked and OnShowMeClicked,
 * and a claim fires at most once until Setup shows the claim button again.
 */
using System;
using com.torvinex.wolf.config;
using UnityEngine;

public class QuestItem : MonoBehaviour {

    [SerializeField] private UILabel[] title;
    [SerializeField] private UILabel[] desc;

    [SerializeField] private UILabel progressLbl;
    /// <summary>
    /// Goals at or above this value split the progress label over two lines; 0 or less turns the
    /// split off.
    /// </summary>
    [SerializeField] private int breakProgLblAbove;
    
    private const string ProgressFormat = "{0}/{1}";

    [SerializeField] private UISprite sprite;
    
    [SerializeField] private ButtonSymbol showMeButton;
    [SerializeField] private ButtonSymbol claimButton;
    [SerializeField] private ButtonSymbol goToQuestButton;

    [SerializeField] private BarSymbol progressBar;
    [SerializeField] private ResourceAmountSymbol[] resourceSymbols;
    /// <summary>
    /// Progress appears only when the goal is strictly greater, so a value of 1 hides progress for
    /// a one-step quest.
    /// </summary>
    [SerializeField] private int showProgressIfGoalGreaterThan;

    [SerializeField] private GameObject[] visibleWhenInProgress;
    [SerializeField] private GameObject[] visibleWhenCompletable;

    [SerializeField] private RoosterSymbol rooster;

    [SerializeField] private GameObject activeView;
    [SerializeField] private GameObject completeView;
    
    [SerializeField] private bool hideProgressOnClaimable = false;

    public Action<QuestTemplate> OnClaimClicked;
    public Action<QuestTemplate> OnShowMeClicked;

    private QuestTemplate quest;
    private string defaultSprite;
    private UIAtlas defaultAtlas;
    /// <summary>
    /// Blocks repeated claim clicks until Setup resets it for a quest that is not yet complete.
    /// </summary>
    private bool claimed;

    public QuestTemplate Quest {
        get { return quest; }
    }

    private void Awake() {
        if (showMeButton != null) {
            showMeButton.OnClick += ShowMeClicked;
        }
        if (claimButton != null) {
            claimButton.OnClick += ClaimClicked;
        }
        if (goToQuestButton != null) {
            goToQuestButton.OnClick += GoToQuestClicked;
        }
        if (sprite != null) {
            // Captured before any Setup changes the sprite, so a quest with a null icon falls back
            // to the prefab's original sprite and atlas.
            defaultSprite = sprite.spriteName;
            defaultAtlas = sprite.atlas;
        }
    }

    public void Setup(QuestTemplate quest) {
        this.quest = quest;

        Array.ForEach(title, a => {
            if (a != null) {
                a.text = Lang.Tran(quest.name);
            }
        });

        Array.ForEach(desc, a => {
            if (a != null) {
                a.text = Lang.Tran(quest.desc);
            }
        });

        if (sprite != null) {
            if (quest.icon == null) {
                sprite.spriteName = defaultSprite;
                sprite.atlas = defaultAtlas;
            }
            else {
                ResourceLoader.Instance.LoadInto(sprite, quest.icon, true);
            }
        }

        QuestStatus status = Session.Instance.Quests.GetQuestStatus(quest.id);
        bool isComplete = status.IsCompleted();
        bool canComplete = status.CanComplete();
        
        Array.ForEach(visibleWhenCompletable, a => {
            if (a) {
                // Completable objects show for both claimable and already completed quests, and
                // are set before the early return for completed ones.
                a.SetActive(canComplete || isComplete);
            }
        });

        activeView.SetActiveIfExists(!isComplete);
        completeView.SetActiveIfExists(isComplete);

        // Completed quests skip progress, buttons, highlight keys and rewards, leaving those
        // objects as an earlier Setup left them.
        if (isComplete) {
            return;
        }

        Array.ForEach(visibleWhenInProgress, a => {
            if (a) {
                a.SetActive(!canComplete);
            }
        });

        if (showMeButton != null) {
            // Show Me appears only for quests still in progress that define at least one action.
            showMeButton.gameObject.SetActive(!canComplete && quest.showActions.Length > 0);
        }

        if (claimButton != null) {
            claimButton.gameObject.SetActive(canComplete);
             claimed = false;
            
            if (canComplete) {
                HighlightsManager.SetHighlightKeyForObject(claimButton.gameObject, "quest:" + quest.id);
            }
        }

        if (progressBar != null || progressLbl) {
            int goal = status.GetGoalProgress();

            if (goal > showProgressIfGoalGreaterThan) {
                // Progress is clamped to the goal, so 12 of 10 shows as 10 of 10.
                int progress = Mathf.Min(status.GetCurrentProgress(), goal);

                if (progressBar) {
                    progressBar.SetValue(progress, goal);
                    progressBar.Title = string.Format(ProgressFormat, StringUtils.AddCommasToNumber(progress), StringUtils.AddCommasToNumber(goal));
                }

                if (progressLbl) {
                    // With breakProgLblAbove at 1000, any goal of 1000 or more puts the goal on a
                    // second line after the slash.
                    if(breakProgLblAbove > 0 && goal >= breakProgLblAbove)
                    {
                        progressLbl.text = StringUtils.AddCommasToNumber(progress) + "/\n" + StringUtils.AddCommasToNumber(goal);
                    }else
                    {
                        progressLbl.text = StringUtils.AddCommasToNumber(progress) + "/" + StringUtils.AddCommasToNumber(goal);
                    }
                }

                if (progressLbl != null && hideProgressOnClaimable) {
                    progressLbl.gameObject.SetActive(!canComplete);
                }
            }
            else {
                // Goals at or below the threshold hide both the bar and the label.
                progressBar.SetActiveIfExists(false);
                progressLbl.SetActiveIfExists(false);
            }
        }

        if (showMeButton != null) {
            var ahui = showMeButton.GetComponent<ActionHighlightUi>();
            if (ahui) {
                ahui.SetHighlightKey(quest.id + "/" + "ShowMe");
            }
        }
        if (claimButton != null) {
            var ahui = claimButton.GetComponent<ActionHighlightUi>();
            if (ahui) {
                ahui.SetHighlightKey(quest.id + "/" + "Claim");
            }
        }

        // Always true here, since completed quests returned earlier.
        if (!isComplete) {
            DisplayRewards();
        }

        if (rooster != null) {
            RoosterUtils.SetUpIndividualQuestRooster(rooster, quest);
        }
    }

    private void DisplayRewards() {
        // All symbols are hidden first so slots filled for a previous quest do not linger.
        Array.ForEach(resourceSymbols, a => a.gameObject.SetActive(false));

        // An index of -1 means no free slot remains; with no symbols, no reward is shown.
        int index = (resourceSymbols.Length <= 0) ? -1 : 0;

        foreach (BaseReward br in quest.rewards) {
            if (index >= 0) {
                var cost = br as CurrencyReward;
                var chest = br as ChestReward;
                bool show = false;
                if (cost != null) {
                    resourceSymbols[index].SetCost(cost.resource, false);
                    show = true;
                }
                else if (chest != null) {
                    resourceSymbols[index].SetChest(chest);
                    show = true;
                }

                if (show) {
                    resourceSymbols[index].gameObject.SetActive(true);
                    // Only currency and chest rewards take a slot, and once the last slot is
                    // filled the index becomes -1 and later rewards are dropped; with 3 symbols
                    // and 5 currency rewards, only the first 3 show.
                    index = index == (resourceSymbols.Length - 1) ? -1 : index + 1;
                }
            }
        }
    }

    private void ClaimClicked(ButtonSymbol button) {
        // Without a listener the click does nothing, and claimed stays false.
        if (!claimed && OnClaimClicked != null) {
            OnClaimClicked(quest);
            claimed = true;

            Sound.PostEvent(TroopUtils.QUEST_COMPLETE);
        }
    }

    private void ShowMeClicked(ButtonSymbol button) {
        if (OnShowMeClicked != null) {
            OnShowMeClicked(quest);
        }
    }

    private void GoToQuestClicked(ButtonSymbol button) {
        DispatchMissionDialog.Show();
    }
}
