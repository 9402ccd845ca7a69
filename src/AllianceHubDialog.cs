/*
 * Builds the alliance hub dialog. Show creates the configured prefab and passes the alliance to
 * SetUp. SetUp fills the message of the day, the emblem, the settings access and the war indicator
 * only when the player has an alliance membership. It also subscribes to chat additions, so
 * UpdateChat rebuilds the latest-chat preview whenever a message arrives, and OnDestroy removes
 * that subscription. Update closes the dialog once the session has no alliance, and the Open
 * methods hand off to other dialogs.
 */
using UnityEngine;

public class AllianceHubDialog : BaseDialog
{
    [SerializeField]
    private GameObject SettingsButton;

    /// <summary>
    /// Set by SetUp and null until the first SetUp call, which is what makes OnEnable skip setup
    /// until an alliance has been supplied.
    /// </summary>
    Alliance alliance;

    [SerializeField]
    private EmblemSymbol allianceSymbol;

    [SerializeField]
    private EmblemSymbol latestChatSymbol;
    
    [SerializeField]
    private UILabel motdLabel;
    [SerializeField]
    private UILabel latestChatLabel;
    [SerializeField]
    private GameObject latestChatContainer;
    [SerializeField]
    private GameObject warInProgress;

    /// <summary>
    /// Freshness window in seconds for the member list: OpenRoles skips reloading when members were
    /// loaded more recently than this, and it also passes the value to the load call.
    /// </summary>
    [SerializeField]
    public int AllianceRefreshTimeSeconds = 30;

    public static AllianceHubDialog Show(Alliance alliance)
    {
        // The shared config entry is preferred; the baked config is used only when the shared
        // entry is null.
        var uiConfigAsset = Config.Shared.uiConfig.allianceHubMenu ?? Config.SharedBaked.uiConfig.allianceHubMenu;
        AllianceHubDialog dialog = RootUI.AddDialogPrefab<AllianceHubDialog>((GameObject)ResourceLoader.Instance.Load(uiConfigAsset));
        // When the prefab could not be added, Show returns null without running setup.
        if (dialog != null)
        {
            dialog.SetUp(alliance);
        }
        return dialog;
    }

    /// <summary>
    /// Re-runs setup each time the dialog is re-enabled so the view reflects the current session;
    /// it does nothing while alliance is still null.
    /// </summary>
    private void OnEnable()
    {
        if (alliance != null)
        {
            SetUp(alliance);
        }
    }

    protected override void Start()
    {
        base.Start();
    }

    private void SetUp(Alliance alliance)
    {
        this.alliance = alliance;
        // Everything below needs both an alliance and the player's membership; without either,
        // only the field is stored and the view is left as it was.
        if (alliance != null && Session.Instance.Profile.AllianceMembership != null)
        {
            var allianceRole = Session.Instance.Profile.AllianceMembership.Role;
            // A missing role counts as no permission, so the settings button is hidden.
            var canChangeSettings = allianceRole != null && allianceRole.canChangeSettings;

            if (SettingsButton != null)
            {
                SettingsButton.SetActive(canChangeSettings);
            }

            if (canChangeSettings)
            {
                ButtonSymbolMessage.Get(motdLabel).OnClickAction = OpenSettings;
            }

            if (motdLabel != null)
            {
                // Falls back to a translated default text when the alliance has no info or an
                // empty message.
                if (alliance != null && alliance.Info != null && !string.IsNullOrEmpty(alliance.Info.MotD))
                {
                    motdLabel.text = alliance.Info.MotD;
                }
                else
                {
                    motdLabel.text = Lang.Tran("alliance-no-motd", "There is no message of the day set for your alliance");
                }
            }

            if (allianceSymbol != null)
            {
                allianceSymbol.Setup(alliance);
            }

            if (Session.Instance.Chat != null)
            {
                // Removing before adding keeps the handler from being attached twice, since SetUp
                // runs again on every OnEnable.
                Session.Instance.Chat.Added -= OnChatAdded;
                Session.Instance.Chat.Added += OnChatAdded;
            }

            if(warInProgress != null)
            {
                bool isActive = Session.Instance.Contests.KingdomLeague.IsKingdomLeagueActive();
                warInProgress.SetActive(isActive);
            }

            // Filled right away so the preview does not wait for the next chat message.
            UpdateChat();
        }
    }

    private void OnChatAdded(ChatChannel arg1, IChatItem arg2)
    {
        UpdateChat();
    }

    /// <summary>
    /// Finds the last player message in the alliance chat channel and shows its sender emblem and
    /// text, or hides the preview container when none is found.
    /// </summary>
    private void UpdateChat()
    {
        ChatNotification latestChat = null;

        if (Session.Instance.Chat != null)
        {
            ChatChannel channel = Session.Instance.Chat.FindScopeChannel(com.torvinex.wolf.model.ChatTO.Scope.Alliance, true);
            if (channel != null && channel.Chats != null)
            {
                // Walks backward from the end of the list and stops at the first ChatNotification
                // that has a sender profile. Other item types and notifications without a profile
                // are passed over, so the search keeps going to earlier entries.
                for (int i = channel.Chats.Count - 1; i >= 0; i--)
                {
                    IChatItem chat = channel.Chats[i];
                    if (chat is ChatNotification)
                    {
                        ChatNotification n = chat as ChatNotification;
                        if (n != null && n.Profile != null)
                        {
                            latestChat = n;
                            break;
                        }
                    }
                }
            }
        }
        
        if (latestChat != null)
        {
            if (latestChatSymbol != null)
            {
                latestChatSymbol.Setup(latestChat.SenderFlag, latestChat.SenderClide);
            }
            if (latestChatLabel != null)
            {
                latestChatLabel.text = latestChat.GetBasicText();
            }
            GameObjectUtils.SetActiveIfExists(latestChatContainer, true);
        }
        else
        {
            GameObjectUtils.SetActiveIfExists(latestChatContainer, false);
        }
    }

    /// <summary>
    /// Checked every frame: once the session reports no alliance, the dialog closes itself.
    /// </summary>
    protected override void Update()
    {
        base.Update();

        if (Session.Instance.MyAlliance == null)
        {
            Close();
        }
    }

    public void OpenSettings()
    {
        AllianceProfileSettingsDialog.Show(alliance);
    }

    public void OpenProfile()
    {
        AllianceProfileDialog.Show(alliance);
    }

    public void OpenLeaderboards()
    {
        AllianceProfileLeaderboardDialog.Show(alliance);
    }

    public void OpenWar()
    {
        Session.Instance.Contests.KingdomLeague.ShowMainDialog();
    }

    /// <summary>
    /// Shows the roles dialog directly when the member list is fresh enough; otherwise a quick-load
    /// transition covers the screen while the members reload.
    /// </summary>
    public void OpenRoles()
    {
        
        if (alliance.Members.LoadedWithinSecondsAgo(AllianceRefreshTimeSeconds))
        {
            RolesDialog.Show();
        }
        else
        {
            // The lock keeps the overlay up until it is released. Both callbacks release it, so a
            // failed load also removes the overlay, while only success opens the roles dialog.
            Transition.Lock trans = Transition.Show(TransitionType.QuickLoad);

            alliance.Members.Load(
                () => {
                    RolesDialog.Show();

                    if (trans != null)
                    {
                        trans.Release();
                        // Clearing the reference turns any further release through this closure
                        // into a no-op.
                        trans = null;
                    }
                },
                () => {
                    if (trans != null)
                    {
                        trans.Release();
                        trans = null;
                    }
                },
                AllianceRefreshTimeSeconds
            );
        }
        
    }

    /// <summary>
    /// Unsubscribes so the destroyed dialog no longer receives chat-added callbacks.
    /// </summary>
    private void OnDestroy()
    {
        if (Session.Instance.Chat != null)
        {
            Session.Instance.Chat.Added -= OnChatAdded;
        }
    }
}
