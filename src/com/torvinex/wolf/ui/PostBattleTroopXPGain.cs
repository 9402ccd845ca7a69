/*
 * Animates one troop's post-battle XP gain over its level bar. Setup resets state, folds any
 * stored XP that already exceeds a level into higher levels, and picks the progress or max-level
 * panel. StartUpdate then sets updating, and each Update pours xpLeft into xpCurrent at an
 * accelerating rate. When a level is filled, CheckLevelUp or SkipBarToTheEnd moves to the next
 * template and panel. When updating turns false, DoFinish raises OnFinishedUpdate unless the
 * level-up animation is still playing, in which case PlayLevelUp raises it afterwards. Separately,
 * LateUpdate keeps the widget over a tracked 3D troop, and Update counts down the troop's ready
 * time.
 */
namespace com.torvinex.wolf.ui
{
    using com.torvinex.wolf.config;
    using com.torvinex.wolf.model;
    using System;
    using System.Collections;
    using UnityEngine;

    public class PostBattleTroopXPGain : MonoBehaviour
    {
        private const string COUNTER_SFX = "counter";

        [SerializeField] private UILabel xpLabel;
        [SerializeField] private GameObject xpPanel;
        [SerializeField] private BarSymbol xpBar;
        [SerializeField] private UILabel xpToNextLevel;
        [SerializeField] private GameObject upgradeRequiredObject;
        
        [SerializeField] private XPPanel ProgressPanel;
        [SerializeField] private XPPanel LevelUpPanel;
        [SerializeField] private XPPanel MaxReachedPanel;
        /// <summary>
        /// This is the panel last shown by SetUpPanel. It keeps its old value when SetUpPanel gets
        /// a null panel.
        /// </summary>
        private XPPanel currentPanel;
        
        [SerializeField] private UILabel readyTimeLabel;
        /// <summary>
        /// A null value means there is no countdown. Update clears it once the time has passed.
        /// </summary>
        private DateTime? readyTime;

        private TroopTemplate currentTroopTemplate;
        private TroopTemplate nextTroopTemplate;

        public event Action<PostBattleTroopXPGain> OnFinishedUpdate;

        public Troop3DContainer Troop3DContainer { get; set; }
        
        private int xpCurrent;

        private bool showXPDetails;

        private Transform TrackingTransform;
        private Camera TrackingCamera;

        private bool updating;
        private bool levelUpPlaying;
        /// <summary>
        /// This limits the 3D level-up animation to once per Setup, even when several levels are
        /// gained.
        /// </summary>
        private bool hasAlreadyPlayedLevelUp;

        private int xpLeft;

        private bool xpBarSkip;
        private float speedMultiplier = 1.0f;

        /// <summary>
        /// This is a delay, in seconds, before the widget reports it is finished. Update counts it
        /// down once no XP remains to animate.
        /// </summary>
        private float timeLeftToShow;

        private float acceleration;
        private float speed;

        private void Awake()
        {
            ProgressPanel.SetActiveIfExists(false);
            LevelUpPanel.SetActiveIfExists(false);
            MaxReachedPanel.SetActiveIfExists(false);
        }

        public void Setup(TroopLevelTO troopLevel, int xpEarned, bool showXP)
        {
            // Every field the animation reads is reset here, so the same widget can be set up
            // again for another troop.
            currentTroopTemplate = nextTroopTemplate = null;
            hasAlreadyPlayedLevelUp = false;
            updating = false;
            showXPDetails = showXP;
            xpLeft = xpEarned;
            xpBarSkip = false;
            speedMultiplier = 1.0f;

            SetReturnTime();

            ProgressPanel.SetActiveIfExists(true);
            LevelUpPanel.SetActiveIfExists(false);
            MaxReachedPanel.SetActiveIfExists(false);
            readyTimeLabel.SetActiveIfExists(false);

            if (showXPDetails && troopLevel != null)
            {
                currentTroopTemplate = Config.Shared.GetTroopById(troopLevel.troopId);

                if (currentTroopTemplate != null)
                {
                    nextTroopTemplate = TroopUtils.GetNextLevel(currentTroopTemplate);
                    // This local shadows the field. The field is only set in the branches below.
                    int xpCurrent = EnsureXPIsResolved(troopLevel);

                    // Having no next level, or a next template with a troopStage, counts as the
                    // level cap. The bar then shows the max panel and no XP animation runs.
                    if (nextTroopTemplate == null || nextTroopTemplate.troopStage != null)
                    {
                        SetUpPanel(MaxReachedPanel, currentTroopTemplate, null);
                        // At the cap xpCurrent is pinned to 1, and showXPDetails is cleared so
                        // Update never animates.
                        this.xpCurrent = 1;
                        showXPDetails = false;
                    }
                    else
                    {
                        this.xpCurrent = xpCurrent;

                        ResetSpeed();

                        SetUpPanel(ProgressPanel, currentTroopTemplate, nextTroopTemplate);

                        if (currentPanel != null)
                        {
                            // Casting to float avoids integer division. For example, 30 of 100 XP
                            // gives a base of 0.3.
                            currentPanel.SetBaseXP((float) this.xpCurrent / (float) nextTroopTemplate.xpRequired);
                        }

                        UpdateProgress();
                    }
                }
                else
                {
                    SetUpPanel(null, null, null);
                }
            }
            else
            {
                SetUpPanel(null, null, null);
            }
        }

        /// <summary>
        /// This subtracts each next level's requirement while the stored XP covers it, and moves
        /// the templates up as it goes. For example, with 250 XP and requirements of 100 then 120,
        /// 250 becomes 150 and then 30, two levels are skipped, and 30 is returned. A troop already
        /// at the cap returns 0.
        /// </summary>
        private int EnsureXPIsResolved(TroopLevelTO troopLevel)
        {
            int xpCurrent = troopLevel.xp;

            if (nextTroopTemplate == null || nextTroopTemplate.troopStage != null)
            {
                return 0;
            }

            while (nextTroopTemplate != null && xpCurrent >= nextTroopTemplate.xpRequired)
            {
                xpCurrent -= nextTroopTemplate.xpRequired;
                currentTroopTemplate = nextTroopTemplate;
                nextTroopTemplate = TroopUtils.GetNextLevel(currentTroopTemplate);
            }

            return xpCurrent;
        }

        public void Setup(TroopTemplate troop)
        {
            // This overload shows the troop's panel state without awarding XP or animating it.
            TroopLevelTO troopLevel = Session.Instance.Profile.Troops.GetTroopLevelByTroopId(troop.id, true, true);
            Setup(troopLevel, 0, false);
        }

        public void SetUpPanel(XPPanel panel, TroopTemplate troopTemplate, TroopTemplate nextTroopTemplate)
        {
            // All three panels are hidden first, so at most one is visible afterwards. A null
            // panel or template leaves them all hidden.
            ProgressPanel.SetActiveIfExists(false);
            LevelUpPanel.SetActiveIfExists(false);
            MaxReachedPanel.SetActiveIfExists(false);

            if (panel != null && troopTemplate != null)
            {
                panel.SetTroopTemplate(troopTemplate);

                if (nextTroopTemplate != null)
                {
                    panel.SetNextLevel(nextTroopTemplate.level);
                }

                panel.gameObject.SetActive(true);
                currentPanel = panel;

                // The upgrade marker is shown only while the displayed template still has a next
                // level.
                upgradeRequiredObject.SetActiveIfExists(TroopUtils.GetNextLevel(troopTemplate) != null);
            }
        }
        /**
         * Instantly fills this UI, but continues the animations.
         */
        public void SkipBar()
        {
            xpBarSkip = true;

            // With no bar animating, there is nothing to fast-forward, so the finish callback
            // fires at once.
            if (!showXPDetails)
            {
                DoFinish();
            }
        }

        /**
         * Instantly fills this UI, but continues the animations.
         */
        public void SkipBar(float changeCooldown)
        {
            // Unlike the other overload, this one also replaces the remaining finish delay with
            // the given cooldown.
            xpBarSkip = true;
            timeLeftToShow = changeCooldown;
        }

        /**
         * Speeds up the count in the bar.
         */
        public void SpeedUpBar()
        {
            // This only takes effect while XP is counting. With no details shown, the widget
            // finishes immediately.
            speedMultiplier = GameFeatures.Instance.XPBar_FastForwardSpeedMultiplier;

            if (!showXPDetails)
            {
                DoFinish();
            }
        }

        private void Update()
        {
            if (readyTimeLabel != null && readyTime != null)
            {
                var timeRemaining = readyTime.Value - ServerTime.Instance.GetCurrentTime();

                if (timeRemaining > TimeSpan.Zero)
                {
                    readyTimeLabel.text = DateUtils.CreateFriendlyTimeSpanString(timeRemaining, string.Empty);
                    readyTimeLabel.SetActiveIfExists(true);
                }
                else
                {
                    readyTime = null;
                    readyTimeLabel.text = string.Empty;
                    readyTimeLabel.SetActiveIfExists(false);
                }
            }

            // The previous value is kept so that DoFinish runs only on the frame where updating
            // changes from true to false.
            bool lastUpdateStatus = updating;

            // Counting only happens while a real next level exists with a positive requirement.
            // Otherwise the branches below run the finish delay.
            if (updating && showXPDetails && nextTroopTemplate != null && nextTroopTemplate.troopStage == null && nextTroopTemplate.xpRequired > 0)
            {
                if (xpLeft > 0)
                {
                    bool heroChange = false;

                    if (xpBarSkip)
                    {
                        heroChange = SkipBarToTheEnd();
                    }
                    else
                    {
                        speed += acceleration * Time.deltaTime;
                        // The multiplier is applied to speed on every frame rather than once, so
                        // any value above 1 makes the speed grow each frame.
                        speed *= speedMultiplier;

                        // Every frame adds at least 1 XP. For example, a speed of 40 over 0.016 s
                        // rounds 0.64 down to 0, which is raised to 1.
                        int increment = Mathf.Max(Mathf.RoundToInt(speed * Time.deltaTime), 1);

                        xpLeft -= increment;
                        if (xpLeft < 0)
                        {
                            // This trims the last step to what was left. With xpLeft at 2 and an
                            // increment of 5, xpLeft becomes -3, so the increment shrinks to 2.
                            increment += xpLeft;
                            xpLeft = 0;
                        }

                        xpCurrent += increment;
                        // Because of this clamp, CheckLevelUp only sees xpCurrent equal to
                        // xpRequired. The overflow it carries over is therefore 0.
                        xpCurrent = xpCurrent <= nextTroopTemplate.xpRequired ? xpCurrent : nextTroopTemplate.xpRequired;

                        heroChange = CheckLevelUp();

                        UpdateProgress();
                    }

                    if (xpToNextLevel != null && nextTroopTemplate != null)
                    {
                        int xpToNextLevelValue = nextTroopTemplate.xpRequired - xpCurrent;
                        xpToNextLevel.text = Lang.Tran("xp-left-to-next-level", "amount", xpToNextLevelValue.ToString(), "[amount] XP TO NEXT LEVEL");
                    }

                    if (heroChange)
                    {
                        TriggerLevelUpEffect();
                    }
                }
                else
                {
                    // Once all XP has been applied, the counter sound stops. Clearing
                    // showXPDetails hands control to the delay branch on later frames.
                    StopSFX();
                    showXPDetails = false;
                }
            }
            else if (timeLeftToShow < 0.0f)
            {
                // The delay has run out, so updating flips to false and DoFinish runs once, below.
                updating = false;
            }
            else
            {
                timeLeftToShow -= Time.deltaTime;
            }

            if (lastUpdateStatus != updating && updating == false)
            {
                DoFinish();
            }
        }

        public void DoFinish()
        {
			StopSFX();

            // While the level-up animation plays, the event is held back. PlayLevelUp raises it
            // when the animation ends.
            if (!levelUpPlaying && OnFinishedUpdate != null)
            {
                OnFinishedUpdate(this);
            }
        }

        private void SetReturnTime()
        {
            // A countdown is set only when return times are enabled and the troop's upgrade path
            // cannot be used yet. The label starts hidden, and Update reveals it.
            if (currentTroopTemplate != null && TroopReturnTimeUtil.IsReturnTimeEnabled() && !TroopReturnTimeUtil.CanTroopBeUsed(currentTroopTemplate.troopUpgradePath))
            {
                readyTime = ServerTime.Instance.GetCurrentTime() + TroopReturnTimeUtil.TimeRemainingForTroop(currentTroopTemplate.troopUpgradePath);
            }

            if (readyTimeLabel != null)
            {
                readyTimeLabel.text = string.Empty;
                readyTimeLabel.SetActiveIfExists(false);
            }
        }

        private void UpdateProgress()
        {
            if (currentPanel != null && nextTroopTemplate != null)
            {
                // The bar's target is whichever is smaller: the level requirement or all the XP
                // still to arrive. For example, 30 current, 50 left and a requirement of 100 give
                // 80.
                int xpMaxValue = Mathf.Min(nextTroopTemplate.xpRequired, xpCurrent + xpLeft);

                currentPanel.SetNewXP(xpCurrent, nextTroopTemplate.xpRequired, xpMaxValue);
            }
        }

        public virtual void Track(Troop3DContainer troop3dContainer, Camera camera)
        {
            Troop3DContainer = troop3dContainer;
            TrackingTransform = troop3dContainer.transform;
            TrackingCamera = camera;
        }

        protected virtual void LateUpdate()
        {
            if (TrackingTransform != null && TrackingCamera != null)
            {
                // This runs in LateUpdate so the position is computed after the troop has moved
                // this frame.
                transform.position = TileViewUtils.UIPositionFromView(TrackingCamera, TrackingTransform.position, transform);
            }
        }

        public void StartUpdate()
        {
            // Each troop waits this long after its counting ends before reporting that it is
            // finished.
            timeLeftToShow = GameFeatures.Instance.PostBattle_DelayForEachTroop;
            updating = true;

            if(showXPDetails)
            {
                StartSFX();
            }
        }

        private bool CheckLevelUp()
        {
            int xpOverflow = xpCurrent - nextTroopTemplate.xpRequired;

            if (xpOverflow >= 0)
            {
                currentTroopTemplate = nextTroopTemplate;
                nextTroopTemplate = TroopUtils.GetNextLevel(nextTroopTemplate);

                if (nextTroopTemplate == null || nextTroopTemplate.troopStage != null)
                {
                    SetUpPanel(MaxReachedPanel, currentTroopTemplate, null);
                    // At the cap, the remaining XP is dropped and the bar is pinned at 1.
                    // Returning false means no level-up effect plays.
                    xpCurrent = 1;
                    xpLeft = 0;

                    return false;
                }
                else
                {
                    SetUpPanel(LevelUpPanel, currentTroopTemplate, nextTroopTemplate);
                    // The leftover XP becomes the start of the new level. The count restarts at a
                    // speed fitted to the new requirement.
                    xpCurrent = xpOverflow;

                    ResetSpeed();

                    return true;
                }
            }

            return false;
        }

        private void TriggerLevelUpEffect()
        {
            if (Troop3DContainer != null)
            {
                TroopSelectorVfxSwitcher vfxSwitcher = Troop3DContainer.GetComponent<TroopSelectorVfxSwitcher>();
                if (vfxSwitcher != null)
                {
                    vfxSwitcher.TriggerLevelUpEffect();
                }


                // The VFX switcher fires on every level-up. The 3D animation, and with it the
                // finish hold, starts only once.
                if (!hasAlreadyPlayedLevelUp)
                {
                    hasAlreadyPlayedLevelUp = true;
                    StartCoroutine(PlayLevelUp());
                }
            }

            // The upgrade sound plays even when there is no 3D troop to animate.
            Sound.PostEvent(TroopUtils.UPGRADE_SFX);
        }

        private IEnumerator PlayLevelUp()
        {
            levelUpPlaying = true;
            this.Troop3DContainer.PlayLevelledUp();
            // updating may turn false during this wait, which suppresses DoFinish's event. That is
            // why the check below raises it instead.
            yield return new WaitForSeconds(GameFeatures.Instance.PostBattle_LevelUpAnimationLength);
            levelUpPlaying = false;

            if (!updating && OnFinishedUpdate != null)
            {
                OnFinishedUpdate(this);
            }

            yield break;
        }

        private bool SkipBarToTheEnd()
        {
            bool heroChange = false;
            // This is the total XP to place, walked through the levels in the same way as
            // EnsureXPIsResolved. For example, 30 current plus 200 left, against 100 then 120,
            // gives 130 and then 10: two level-ups, ending on 10.
            int xpMaxValue = xpCurrent + xpLeft;

            while (nextTroopTemplate != null && xpMaxValue >= nextTroopTemplate.xpRequired)
            {
                xpMaxValue -= nextTroopTemplate.xpRequired;
                currentTroopTemplate = nextTroopTemplate;
                nextTroopTemplate = TroopUtils.GetNextLevel(nextTroopTemplate);

                if (nextTroopTemplate == null || nextTroopTemplate.troopStage != null)
                {
                    SetUpPanel(MaxReachedPanel, currentTroopTemplate, null);
                    // Reaching the cap zeroes the remainder, which also ends the loop.
                    xpMaxValue = 0;
                }
                else
                {
                    SetUpPanel(LevelUpPanel, currentTroopTemplate, nextTroopTemplate);
                    heroChange = true;
                }
            }

            if (nextTroopTemplate != null)
            {
                xpCurrent = xpMaxValue;
            }

            if (currentPanel != null && nextTroopTemplate != null)
            {
                currentPanel.SetNewXP(xpMaxValue, nextTroopTemplate.xpRequired, xpMaxValue);
            }

            xpLeft = 0;
            // Clearing showXPDetails and xpLeft ends counting. Update then only runs the finish
            // delay.
            showXPDetails = false;
            StopSFX();
            
            return heroChange;
        }

        private void ResetSpeed()
        {
            int xpMaxValue = nextTroopTemplate.xpRequired;
            // This acceleration fills a whole level from rest in XPBar_TimeToFillBar seconds. For
            // example, a requirement of 100 with 2 seconds gives 50 XP/s².
            acceleration = 2 * xpMaxValue / (GameFeatures.Instance.XPBar_TimeToFillBar * GameFeatures.Instance.XPBar_TimeToFillBar);
            // This is the time needed to reach the XP already in the bar at that acceleration.
            // With 25 XP and an acceleration of 50, it is 1 second, so speed starts at 25. With 0
            // XP it is 0, and speed becomes 0.
            float timeToFillBarWithOK = Mathf.Sqrt(2 * xpCurrent / acceleration);

            if (timeToFillBarWithOK > 0)
            {
                speed = xpCurrent / timeToFillBarWithOK;
            }
            else
            {
                speed = 0;
            }
        }

        private void StartSFX()
        {
            Sound.PostEvent(COUNTER_SFX);
        }

        private void StopSFX()
        {
            Sound.PostStopEvent(COUNTER_SFX);
        }
    }
}
