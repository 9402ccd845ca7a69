/*
 * Drives the in-battle HUD: it shows the player's gold and alloy bars, a countdown, an exit button
 * and event points, and hands off to the result screen when the battle ends. Start finds the
 * BattleDirector, subscribes to its stage and stolen-resource events, and records how much gold
 * and alloy the setup makes raidable. Resource events only set a flag, and Update redraws the bars
 * once per frame when it is set. Subclasses supply the exit texts and may override Start, Update,
 * retreat and stage handling; an override that skips base.Start leaves Director unset and nothing
 * subscribed.
 */
using UnityEngine;

using System.Collections.Generic;
using com.torvinex.wolf.config;

public abstract class BaseBattleHud : BaseHudUi {
	public ExitBattleButton ExitButton;
    public UILabel TimeRemaining;
    public GameObject TimeRemainingPanel;
    public GameObject HonourPanel;
    protected BattleDirector Director;
	public ResourceAmountSymbol AlloyTotalBar;
	public ResourceAmountSymbol GoldTotalBar;
	public ResourceAmountSymbol GoldReceivingBar;
	public EventPointsAmountSymbol EventPointsBar;
	public ResourceAmountSymbol HonorBar;
	/// <summary>
	/// Set by HandleResourceChanged and by Start when event points are shown, and cleared at the
	/// top of UpdateResource, so several changes in one frame cause a single animated redraw.
	/// </summary>
	bool resourceChanged = false;
	protected bool TestMode;
	/// <summary>
	/// Added to this object while the director reports that the finish is imminent, and destroyed
	/// again if that stops being true.
	/// </summary>
	ChannelHider endOfBattleHider;

	public abstract string GetExitText();
	public abstract string GetExitButtonText();


	/// <summary>
	/// Filled once in Start for Gold and Alloy only; any other resource type falls through to the
	/// profile-based display in UpdateResourceBar.
	/// </summary>
	Dictionary<ResourceType, int> totalRaidable = new Dictionary<ResourceType, int>();

	public TileWorld World {
		get { return TileWorld.Primary; } 
	}

	protected virtual void Start() {
		Director = World.FindComponent<BattleDirector>();
		Director.StageChanged += HandleBattleStageChanged;
		Director.StolenResources.Changed += HandleResourceChanged;
		totalRaidable[ResourceType.Gold] = Director.Setup.FindTotalResourceGivenToRaid(ResourceType.Gold);
		totalRaidable[ResourceType.Alloy] = Director.Setup.FindTotalResourceGivenToRaid(ResourceType.Alloy);
		// The first draw is not animated, so the bars open at their real values instead of sliding
		// to them.
		UpdateResource(false);

        if (ExitButton) {
			ExitButton.Confirmed += RetreatBattle;
			ExitButton.TitleText = GetExitText();
			ExitButton.ConfirmText = GetExitButtonText();

			// When CanExit is false the button is hidden, but its Confirmed subscription stays in
			// place.
			if (!CanExit) {
				ExitButton.gameObject.SetActive(false);
			}
		}

        // Both start hidden; only the PvP branch below turns the event points bar back on.
        GameObjectUtils.SetActiveIfExists(HonourPanel, false); 
		GameObjectUtils.SetActiveIfExists(EventPointsBar, false);

		if (Director != null && Director.Setup != null) {
			var pvpSetup = Director.Setup as PVPWorldSetup;
			if (pvpSetup != null) {
				// PvP battles that award event points show that amount and flag the gold and alloy
				// total bars DeactivateIfZero; setting resourceChanged makes the next Update
				// redraw them with that flag in effect.
				if (pvpSetup.GetEventPointsOnWin() > 0) {
					if (EventPointsBar != null) {
						EventPointsBar.gameObject.SetActive(true);
						EventPointsBar.SetAmount(pvpSetup.GetEventPointsOnWin(), false);
					}
					if (GoldTotalBar != null) {
						GoldTotalBar.DeactivateIfZero = true;
					}
					if (AlloyTotalBar != null) {
						AlloyTotalBar.DeactivateIfZero = true;
					}
					resourceChanged = true;
				}

				// A non-empty contest node id hides the gold and alloy total bars outright, and
				// this runs after the event-point branch, so it wins.
				if (!string.IsNullOrEmpty(pvpSetup.ContestNodeId)) {
					if (AlloyTotalBar != null) {
						AlloyTotalBar.gameObject.SetActive(false);
					}
					if (GoldTotalBar != null) {
						GoldTotalBar.gameObject.SetActive(false);
					}
				}
			}
		}
	}

	protected virtual void Update() {
		if (resourceChanged) {
			UpdateResource(true);
		}

        // showTime stays false when there is no director or no label, which also hides
        // TimeRemainingPanel in those cases.
        bool showTime = false;
        if (Director != null && TimeRemaining) {
            showTime = Director.ShouldCareAboutTime();
            if (!showTime) {
                TimeRemaining.gameObject.SetActive(false);
            } else if (Director != null) {
                TimeRemaining.gameObject.SetActive(true);
                // The director's remaining time is floored to a whole number before formatting,
                // e.g. 12.7 becomes 12.
                TimeRemaining.text = DateUtils.CreateFriendlyTimeSpanString(Mathf.FloorToInt(Director.TimeRemaining), string.Empty);
            }
        }
        GameObjectUtils.SetActiveIfExists(TimeRemainingPanel, showTime);

		if (Director != null) {
			// Each check compares the current component with FinishImminent, so the hider on the
			// "battlefinishimminent" channel is added once when the finish becomes imminent and
			// removed if it stops being imminent.
			if (endOfBattleHider && !Director.FinishImminent) {
				Destroy(endOfBattleHider);
			} else if (!endOfBattleHider && Director.FinishImminent) {
				endOfBattleHider = gameObject.AddComponent<ChannelHider>();
				endOfBattleHider.SetChannel("battlefinishimminent");
			}
		}
	}

    public virtual void RetreatBattle() {
        Director.Retreat();
    }

	/// <summary>
	/// Only the Finished stage matters. When ShowResultScreen is set, the campaign node's win or
	/// lose dialog runs with ShowPostBattleScreen as its completion callback. If there is no node,
	/// no dialog or no prompts, or RunDialogDirect returns false, the screen is shown directly
	/// instead.
	/// </summary>
	protected virtual void HandleBattleStageChanged(BattleDirectorStage stage) {
		if (stage == BattleDirectorStage.Finished) {
			if (World.Setup.ShowResultScreen) {
				// first check trigger system
				bool result = false;

                if (World != null && World.Setup != null) {
                    WorldSetup setup = World.Setup;
                    var campaignNode = setup.GetCampaignNode();
                    if (campaignNode != null) {
                        BattleDirector battleDirector = World.FindComponent<BattleDirector>();
                        if (battleDirector != null) {
                            DialogScript d = null;
                            if (battleDirector.UserWon) {
                                d = campaignNode.endWinDialog;
                            } else {
                                d = campaignNode.endLoseDialog;
                            }
                            if (d != null) {
                                if (Session.Instance.Prompts != null) {
                                    result = Session.Instance.Prompts.RunDialogDirect(d, ShowPostBattleScreen);
                                }
                            }
                        }
                    }
                }

                if (!result) {
					ShowPostBattleScreen();
                }
            } else {
                Logger.InfoCh("tileworld", "Battle finished but World.Setup.ShowResultScreen is false. Assuming trigger system will do the actual ending to go to a different screen.");
            }
		}
	}

	/// <summary>
	/// Stops the music, then prefers the world session's own post-battle screen and falls back to
	/// PostBattleManager.
	/// </summary>
	private void ShowPostBattleScreen() {
        Sound.StopMusic();
        if (World != null && World.WorldSession != null) {
            World.WorldSession.ShowPostBattleScreen();
        } else {
    		PostBattleManager.Show(World);
        }
	}

    /// <summary>
    /// The event arguments are ignored; the redraw is deferred to the next Update.
    /// </summary>
    void HandleResourceChanged(ResourceType arg1, int arg2, int arg3) {
		resourceChanged = true;
	}
	
	/// <summary>
	/// There are two modes. With Battle_ShowRaidableRemains on and a recorded total, the bar shows
	/// what is left to raid, e.g. total 5000 minus 1200 stolen shows 3800 of 5000. Otherwise it
	/// shows the profile amount plus the amount stolen so far, e.g. 3000 + 1200 = 4200, against the
	/// profile cap.
	/// </summary>
	void UpdateResourceBar(ResourceAmountSymbol resourceBar, ResourceType resourceType, bool animate) {
		if (resourceBar) {
			if (GameFeatures.Instance.Battle_ShowRaidableRemains && totalRaidable.ContainsKey(resourceType)) {
				var raidableTotal = totalRaidable[resourceType];
				var raidableRemaining = raidableTotal - Director.StolenResources.Get(resourceType);
				resourceBar.SetAmount(raidableRemaining, raidableTotal, animate);
			} else {
				UserProfile profile = Session.Instance.Profile;
				int available = profile.Resources.Get(resourceType);
				if (Director != null) {
					available += Director.StolenResources.Get(resourceType);
				}
				resourceBar.SetAmount(available, profile.Resources.GetCap(resourceType, false), animate);
			}
		}
	}

	protected void UpdateResource(bool animate) {
		resourceChanged = false;
		UpdateResourceBar(GoldTotalBar, ResourceType.Gold, animate);
		UpdateResourceBar(AlloyTotalBar, ResourceType.Alloy, animate);
		// The receiving bar always uses profile gold plus stolen gold against the gold cap,
		// whatever the raidable-remains feature setting.
		if (GoldReceivingBar) {
			UserProfile profile = Session.Instance.Profile;
			int receiving = profile.Resources.Get(ResourceType.Gold);
			if (Director != null) {
				receiving += Director.StolenResources.Get(ResourceType.Gold);
			}
			GoldReceivingBar.SetAmount(receiving, profile.Resources.GetCap(ResourceType.Gold, false), animate);
		}
	}
}
