/*
 * Fills one leaderboard row from one of four data shapes: a player entry, a personal tournament
 * progress entry, an alliance member or an alliance. Each Populate overload sets labels, faction
 * icon, emblem, alternating background and a highlight when the row belongs to the current user.
 * Each overload also stores the item, its position index and the name and clide to visit, and
 * replaces onClick: a visit confirmation for players, or the alliance profile dialog for
 * alliances. ViewPlayer is the click entry point; for a current alliance member it can offer a
 * visit-or-kick choice, otherwise it runs onClick. SetLeaderboardType should run before Populate,
 * because the score swap, the alliance score choice and the score resource type all read Type.
 */
using UnityEngine;
using comms;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.liveconfig;
using com.torvinex.wolf.model;
using com.torvinex.wolf.commands;

public class LeaderboardItem : MonoBehaviour
{
	#region Public Properties
	public UILabel PositionLabel;
	public UILabel NameLabel;
	public UIScalingSprite FactionIcon;
	public FactionSpecificComponent FactionComponent;
	public InlineIconSymbol IconAndName;
	public UILabel ScoreLabel;
	public UILabel LoyaltyLabel;
	public UILabel RoleLabel;
	public UISprite RoleIcon;
	public ResourceAmountSymbol ScoreResource;
	public EmblemSymbol Emblem;

	/// <summary>
	/// Action run by ViewPlayer; every Populate overload replaces it, so a callback set through
	/// SetOnClickCallback only survives if set after Populate.
	/// </summary>
	private System.Action onClick;
	public LeaderboardType Type { get; private set; }
	public AllianceMember allianceMember { get; private set; }
	/// <summary>
	/// Last data object passed to a Populate overload; ViewPlayer checks whether it is an Alliance
	/// to decide what a click opens.
	/// </summary>
	public object Item;
	private ResourceAmountSymbol rewardResource;
	public int PositionIndex { get; private set; }
	public GameObject InteractableMarker;
	#endregion

	#region Private Properties
	public GameObject selectedObj;
	public GameObject alternatingObj;
	public GameObject myObj, othersObj;
	/// <summary>
	/// Name label colours for the current user's row and for all other rows; both default to white,
	/// so without scene values there is no visible highlight.
	/// </summary>
	[SerializeField]
	private Color SelfHighlight = Color.white, DefaultHighlight = Color.white;
	[SerializeField]
	private UIWidget widget;
	/// <summary>
	/// When true, ViewPlayer runs onClick directly instead of offering the visit-or-kick choice,
	/// even to a user allowed to kick.
	/// </summary>
	public bool DoCallbackDirectly = false;

	/// <summary>
	/// Name and clide used by ViewPlayer when the row has no current alliance member; the alliance
	/// overload nulls both so its rows open the alliance profile instead.
	/// </summary>
	private string visitName;
	private string clide;
	#endregion

    /// <summary>
    /// Stores the type read by later Populate calls and points ScoreResource at the resource mapped
    /// by LeaderboardUtil, which is NA for unmapped types.
    /// </summary>
    public void SetLeaderboardType(LeaderboardType type)
    {
        if(ScoreResource) {
            ScoreResource.SetType(LeaderboardUtil.GetResourceType(type));	
        }

        this.Type = type;
	}
	
	public void Populate(PlayerLeaderBoardItemTO item, int positionIndex)
    {
		Populate (item, positionIndex, false);
	}
	
	/// <summary>
	/// When alliance is true, a player not found among the current user's alliance members is drawn
	/// at half opacity and labelled as having left.
	/// </summary>
	public void Populate(PlayerLeaderBoardItemTO item, int positionIndex, bool alliance)
    {
        if(item != null)
        {
			visitName = item.playerName;
			clide = item.clide;
		}

        this.Item = item;

		this.PositionIndex = positionIndex;

        // Prefers the attached profile's name and falls back to the entry's playerName when player
        // or profile is missing.
        string playerName = item.player == null || item.player.profile == null ? item.playerName : item.player.profile.name;

        PopulateUtil.Populate(this.NameLabel, playerName);
        if(IconAndName) {
            IconAndName.Set(null, playerName);
        }
        
        int value1 = item.score;
        int value2 = item.score2;
        // Streak leaderboards show score2 as the main value; e.g. score 12 and score2 40 display
        // 40. ScoreResource below still receives the unswapped score.
        if(Type == LeaderboardType.EliteLeaderboardByStreak || Type == LeaderboardType.EliteLeaderboardByStreakAllTime) {
			int v = value2;
			value2 = value1;
			value1 = v;
		}
        PopulateUtil.Populate(ScoreLabel, StringUtils.AddCommasToNumber(value1));

		// Looks the player up by clide among the current user's alliance members; with no alliance
		// the lookup is skipped and null is passed.
		SetupFromMember (UserProfile.Current.Alliance == null ? null : UserProfile.Current.Alliance.Members.Find (item.clide), alliance);

		this.onClick = delegate {
			AskPlayerVisit(item.playerName, item.clide);
		};

        if(ScoreResource) {
            ScoreResource.SetAmount(item.score);
        }

        // When position is 0 the one-based index is shown instead; e.g. positionIndex 4 shows 5,
        // while a nonzero position is shown as given.
        if(item.position == 0) {
            PopulateUtil.Populate(PositionLabel, StringUtils.AddCommasToNumber(positionIndex +1));
        }
        else {
            PopulateUtil.Populate(PositionLabel, StringUtils.AddCommasToNumber(item.position));
        }

        // Faction visuals change only when the entry carries a profile; otherwise the icon and
        // component keep whatever a previous use of this row set.
        if(item.player != null && item.player.profile != null) {
            FactionConfig factionConfig = Config.Shared.GetFactionConfigById(item.player.profile.faction);
            if(FactionIcon != null) {
                FactionIcon.gameObject.SetActive(factionConfig != null);
                if(factionConfig != null) {
                    ResourceLoader.Instance.LoadInto(FactionIcon, factionConfig.icon);
                }
            }
            if(FactionComponent != null) {
                FactionComponent.SetForFaction(FactionUtils.ResolveFaction(factionConfig));
            }
        }

        if(Emblem) {
            Emblem.Setup(item);
        }

		// Even indices (0, 2, 4 and so on) turn the alternating background on, odd ones turn it
		// off.
		if(alternatingObj != null) {
            alternatingObj.SetActive(positionIndex % 2 == 0);
        }

		// Is this us?
        SetupIsUs(item.clide == Session.Instance.Profile.Clide);
	}

    /// <summary>
    /// Colours the name and switches between own-row and other-row objects; the interactable marker
    /// is hidden on the user's own row, matching AskPlayerVisit, which ignores the user's own
    /// clide.
    /// </summary>
    private void SetupIsUs(bool isUs) {
        if(this.NameLabel != null) {
			this.NameLabel.color = isUs ? SelfHighlight : DefaultHighlight;
        }

		GameObjectUtils.SetActiveIfExists(myObj, isUs);
		GameObjectUtils.SetActiveIfExists(othersObj, !isUs);
		GameObjectUtils.SetActiveIfExists(InteractableMarker, !isUs);
	}

	/// <summary>
	/// Personal tournament row: no alliance role lookup, and the row's button is disabled on the
	/// user's own entry.
	/// </summary>
	public void Populate(PTProgressItemTO item, int positionIndex)
    {
        if(item != null && item.player != null && item.player.profile != null)
        {
			visitName = item.player.profile.name;
			clide = item.player.profile.clide;
		}

        this.Item = item;

		this.PositionIndex = positionIndex;

        ProfileTO profile = item.player == null ? null : item.player.profile;

        PopulateUtil.Populate(NameLabel, profile.name);
        if(IconAndName) {
            IconAndName.Set(null, profile.name);
        }

        PopulateUtil.Populate(ScoreLabel, item.points);

        // state is true for other players; it selects the default colour, shows the marker and
        // enables the button.
        bool state =profile.clide != Session.Instance.Profile.Clide;

		if(this.NameLabel != null) {
			this.NameLabel.color = !state ? SelfHighlight : DefaultHighlight;
        }

		GameObjectUtils.SetActiveIfExists(InteractableMarker, state);
		
		// The closure captures profile, so the visit uses the name and clide from this entry even
		// if the fields are later overwritten.
		this.onClick = delegate {
			AskPlayerVisit(profile.name, profile.clide);
		};

		ButtonSymbol button = GetComponent<ButtonSymbol>();
		if(button) {
			button.Enabled = state;
		}
		
		if(ScoreResource) {
			ScoreResource.SetAmount(item.points);
        }

		// Position here is always the one-based index, with no server position.
		PopulateUtil.Populate(PositionLabel, positionIndex + 1);

        // fightsRemaing holds the total fights for scoring; the row shows completed fights as
        // total minus the entry's remaining, e.g. total 10 with 3 remaining reads 7/10.
        if(RoleLabel) {
            Session session = Session.Instance;
            int fightsRemaing = session.Contests.PersonalTournament.Confg.fightsForScoring;
            RoleLabel.text = Lang.Tran("pt-row-status", new Dictionary<string,string> {
               { "battlesLeft", StringUtils.AddCommasToNumber(fightsRemaing - item.fightsRemaining) },
               { "battlesTotal", StringUtils.AddCommasToNumber(fightsRemaing) },
           }, "[battlesLeft]/[battlesTotal] Battles Complete");
        }

        if(Emblem) {
            Emblem.Setup(item.player.alliance);
        }

		if(alternatingObj != null) {
            alternatingObj.SetActive(positionIndex % 2 == 0);
        }
	}

	/// <summary>
	/// Alliance member row; allianceMember is assigned only in this overload, which is what enables
	/// the kick path in ViewPlayer.
	/// </summary>
	public void Populate(AllianceMember item, int positionIndex)
    {
        if(item != null) {
			visitName = item.Name;
			clide = item.Clide;
		}

        this.Item = item;

		this.PositionIndex = positionIndex;
		
		allianceMember = item;
		
		PopulateUtil.Populate(this.NameLabel, item.Name);
		if(IconAndName) {
			IconAndName.Set(null, item.Name);
		}

		SetupFromMember (item,false);

		// Score label shows the member's Honor and the loyalty label the member's loyalty-earned
		// stat sum, both comma-formatted.
		PopulateUtil.Populate(ScoreLabel, () => StringUtils.AddCommasToNumber(item.Honor));
		PopulateUtil.Populate(this.LoyaltyLabel, () => StringUtils.AddCommasToNumber((float)item.GetStatSum("loyalty-earned", 7)));

		this.onClick = delegate {
			AskPlayerVisit(item.Name, item.Clide);
		};

		PopulateUtil.Populate(PositionLabel, StringUtils.AddCommasToNumber(positionIndex + 1));

		if(Emblem) {
			Emblem.Setup(item);
        }

		if(alternatingObj != null) {
            alternatingObj.SetActive(positionIndex % 2 == 0);
        }

		// Faction visuals come from the member's alliance and are skipped when the member has
		// none.
		if(item.Alliance != null) {
            FactionConfig factionConfig = item.Alliance.GetFactionConfig();
            if(FactionIcon != null) {
                FactionIcon.gameObject.SetActive(factionConfig != null);
                if(factionConfig != null) {
                    ResourceLoader.Instance.LoadInto(FactionIcon, factionConfig.icon);
                }
            }
            if(FactionComponent != null) {
                FactionComponent.SetForFaction(FactionUtils.ResolveFaction(factionConfig));
            }
        }

		bool state = item.Clide != Session.Instance.Profile.Clide;

		if(this.NameLabel != null) {
			this.NameLabel.color = !state ? SelfHighlight : DefaultHighlight;
		}

		GameObjectUtils.SetActiveIfExists(InteractableMarker, state);

	}

	/// <summary>
	/// Does nothing for the user's own clide; otherwise shows a confirmation whose Visit button
	/// starts the visit coroutine for that clide and whose Cancel button has no action.
	/// </summary>
	private void AskPlayerVisit(string name, string clide) {
		if(clide == Session.Instance.Profile.Clide) {
			return;
		}

        BasicDialog.DialogData d = new BasicDialog.DialogData("title-headline-1");
		d.Title = Lang.Tran ("visit-confirm-title", "Visit");
		d.Headline = Lang.Tran ("visit-confirm-headline", "Are you sure?");
		d.Body = Lang.Tran("visit-confirm", "name", name, "Do you want to visit [name]?");

		// Buttons are keyed by translated label, so two labels that translate to the same text
		// would make Add throw.
		Dictionary<string, System.Action> buttons = new Dictionary<string, System.Action>();
		buttons.Add(Lang.Tran ("cancel", "Cancel"), null);
		buttons.Add(Lang.Tran ("visit", "Visit"), delegate {
            comms.GetPlayerCommand.StartVisitCoroutine(clide, null, true);
		});
		d.Buttons = buttons;

		BasicDialog.Show(d);
	}

	/// <summary>
	/// Points-event alliance row: fills as a regular alliance row, hides role label and icon, then
	/// sets ScoreResource to the event points, replacing the honor or wars-won amount set by the
	/// alliance overload.
	/// </summary>
	public void Populate(int position, Alliance alliance, int eventPoints) {
		Populate(alliance, position);

		GameObjectUtils.SetActiveIfExists(RoleLabel, false);
		GameObjectUtils.SetActiveIfExists(RoleIcon, false);
		
		if(ScoreResource) {
            ScoreResource.SetAmount(eventPoints);
        }
	}

	/// <summary>
	/// Alliance row; clearing visitName and clide makes ViewPlayer fall through to the alliance
	/// profile dialog.
	/// </summary>
	public void Populate(Alliance alliance, int positionIndex, System.Action onCloseCallback = null)
    {
        visitName = null;
        clide = null;
        this.Item = alliance;

		this.PositionIndex = positionIndex;

		PopulateUtil.Populate(this.NameLabel, alliance.Name);

		if(this.NameLabel != null) {
			this.NameLabel.color = DefaultHighlight;
		}

		PopulateUtil.Populate(PositionLabel, StringUtils.AddCommasToNumber(positionIndex + 1));

		// AllianceWarsWon shows wars won; every other type, including unset ones, shows honor.
		switch (Type)
		{
		case LeaderboardType.AllianceWarsWon:
				PopulateUtil.Populate(ScoreLabel, () => StringUtils.AddCommasToNumber(alliance.Info.WarsWon));
                if(ScoreResource) {
                    ScoreResource.SetAmount(alliance.Info.WarsWon);
                }
			break;

		default:
	            PopulateUtil.Populate(ScoreLabel, () => StringUtils.AddCommasToNumber(alliance.Info.Honor));
                if(ScoreResource) {
                    ScoreResource.SetAmount(alliance.Info.Honor);
                }
			break;
		}
		
		alliance.Info.PopulateIconName(IconAndName);

		if(Emblem) {
			Emblem.Setup(alliance);
		}

		this.onClick =  delegate {
				AllianceProfileDialog.Show(alliance);
		};
		
		if(alternatingObj != null) {
			alternatingObj.SetActive(positionIndex % 2 == 0);
		}

		FactionConfig factionConfig = alliance.GetFactionConfig();
		if(FactionIcon != null) {
			FactionIcon.gameObject.SetActive(factionConfig != null);
			if(factionConfig != null) {
				ResourceLoader.Instance.LoadInto(FactionIcon, factionConfig.icon);
			}
		}
		if(FactionComponent != null) {
			FactionComponent.SetForFaction(FactionUtils.ResolveFaction(factionConfig));
		}

		// The row counts as the user's own when the user's alliance id matches this alliance's id.
		Alliance myAlliance = Session.Instance.MyAlliance;
		SetupIsUs(myAlliance != null && myAlliance.Id == alliance.Id);
	}

	/// <summary>
	/// Replaces the action set by Populate, so it must be called after Populate.
	/// </summary>
	public void SetOnClickCallback(System.Action callback) {
		this.onClick = callback;
	}

	public void ViewPlayer() {
		// Allow visit of no alliance member (player has left alliance)
		if(allianceMember == null || allianceMember.WasKicked()) {
			if(!string.IsNullOrEmpty(clide)) {
				AskPlayerVisit(visitName, clide);
			} else if(Item is Alliance) {
				AllianceProfileDialog.Show(Item as Alliance);
			}
			return;
		}
		
		// Ask to kick if I'm a leader
		if(Session.Instance.MyAlliance != null && Session.Instance.MyAlliance.FindPlayerMembership().CanKickOrChangeRole(allianceMember) && !DoCallbackDirectly) {
			Dictionary<string, System.Action> choices = new Dictionary<string, System.Action>();
			choices[Lang.Tran("visit-player", "Visit Player")] = delegate {
                if(this.onClick != null) {
                    this.onClick();
                }
			};
			choices[Lang.Tran("kick-player", "Kick Player")] = delegate {
				// On a confirmed kick the member is flagged locally and the name relabelled, so
				// later clicks take the visit-only path above.
				KickAllianceMemberCommand.KickWithConfirmation(allianceMember, delegate(bool kicked) {
					if(kicked) {
						allianceMember.SetKicked(true);
						UpdateKicked();
					}
				});
			};
			BasicDialog.Show(Lang.Tran("visit-or-kick-player", "Visit or Kick Player"), choices);
		} else if(this.onClick != null) {
			// Just do the callback
			this.onClick();
		}
	}

	/// <summary>
	/// Only relabels when the member is flagged as kicked; otherwise the name is left unchanged.
	/// </summary>
	private void UpdateKicked() {
		if(NameLabel != null && allianceMember != null && allianceMember.WasKicked()) {
			NameLabel.text = Lang.Tran("alliance-member-kicked", "name", allianceMember.Name, "[name] (Removed)");
		}
	}

	public void SetSelected(bool sel) {
		if(selectedObj != null) {
			selectedObj.SetActive(sel);
		}
	}

    /// <summary>
    /// Three cases: a known member shows role label and icon at full opacity; a missing member on
    /// an alliance leaderboard is drawn at half opacity as having left; otherwise role label and
    /// icon are hidden.
    /// </summary>
    private void SetupFromMember(AllianceMember member, bool allianceLeaderboard)
    {
        float opacity = 1f;
        if(member != null) {
            PopulateUtil.Populate(RoleLabel, () => AllianceUtils.GetLocalisedRoleSingular(member.Role, member.IsFemale));
            PopulateUtil.Activate(RoleIcon, () => member.Role == null || member.Role.icon == null ? null : member.Role.icon.id);
        }
        else if(allianceLeaderboard) {
            opacity = .5f;
            PopulateUtil.Populate(RoleLabel, () => !allianceLeaderboard ? string.Empty : Lang.Tran("allaince-leaderboard-left-alliance", "Left Alliance"));
            GameObjectUtils.SetActiveIfExists(RoleIcon, false);
        }
        else {
            GameObjectUtils.SetActiveIfExists(RoleLabel, false);
            GameObjectUtils.SetActiveIfExists(RoleIcon, false);
        }

        // Opacity is written every call, so a reused row returns to full opacity when its next
        // member is found.
        if (widget != null)
        {
            widget.alpha = opacity;
        }
    }
}
