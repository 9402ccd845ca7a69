/*
 * Shows the end-of-battle dialog for a TileWorld. The static Show fills in the battle result,
 * instantiates the dialog prefab and hands it the world. Start then pauses the world, plays the
 * win or loss sting and voiceover, turns off replay where it is not allowed, and fills the reward
 * area from the world's BattleDirector. The button handlers use the World and director that Start
 * left behind: they start a replay, reload the same setup, or pass control to PostBattleManager
 * for the XP sequence or the home screen.
 */
using com.torvinex.wolf.config;
using UnityEngine;

public class PostBattleScreen : BaseDialog
{
    [SerializeField] private ButtonSymbol continueButton;
    [SerializeField] private ButtonSymbol replayButton;
    [SerializeField] private ButtonSymbol restartButton;
    [SerializeField] BattleResultRewards rewardArea;

    private TileWorld World;
    private BattleDirector director;

    [SerializeField] private GameObject ReadyTimeLabelPrefab;

    protected override void Start()
    {
        base.Start();

        // World is only assigned by Show. A screen created any other way skips all of this and
        // only hides the restart button.
        if (World != null)
        {
            World.Paused = true;

            if(WorldView.Current)
            {
                WorldView.Current.RevertTickRate();
            }

            director = World.FindComponent<BattleDirector>();

            // Campaign battles cannot be replayed. The tutorial check below may disable the button
            // a second time, which has no further effect.
            if (World.Setup is CampaignWorldSetup)
            {
                DisableReplayButton();
            }

            if (director != null)
            {
                Sound.PostEvent(director.DidUserOrAllyWin() ? "battle_won_sting" : "battle_lost_sting");
            }

            if(Session.Exists && Session.Instance.Profile != null)
            {
                // While the tutorialfinished switch is absent from the shared config, replays stay
                // unavailable.
                if (Config.Shared.GetPlayerSwitcheById("tutorialfinished") == null)
                {
                    DisableReplayButton();
                }

                StartCoroutine(ResultVoice());
            }

            TryShowRateGamePrompt();

            if (director != null && director.UserWon)
            {
                PushNotificationUtils.MaybeFirstTimeAskForPushNotification();
            }

            if(rewardArea != null)
            {
                rewardArea.SetUpWon(director, false);
            }

            //Update this variable after showing it
            if (director != null && Session.Exists && Session.Instance.Profile != null)
            {
                Session.Instance.Profile.Records.LastBattleWonInCurrentSession = director.UserWon;
            }
        }

        if (restartButton != null)
        {
            restartButton.gameObject.SetActive(false);
        }
    }
    /**
     * This plays a voiceover according to the result of the battle.
     */
    private System.Collections.IEnumerator ResultVoice()
    {
        // After a win the voiceover waits five seconds. Losses and retreats speak at once.
        if(director.DidUserOrAllyWin())
        {
            yield return new WaitForSeconds(5.0f);
        }

        // The default covers a retreat. A win switches it to battle_victory, and a loss without
        // retreat switches it to battle_lost.
        string sfxEvent = "battle_retreat";

        if (director.DidUserOrAllyWin())
        {
            sfxEvent = "battle_victory";
        }
        else if (!director.UserRetreated)
        {
            sfxEvent = "battle_lost";
        }

        FactionUtils.PostSoundEvent(sfxEvent, true);
        yield break;
    }

    public void BackgroundTapped()
    {
        Debug.Log("skipping");
    }

    public void ReplayClicked()
    {
        // If the user was defending, this opens the battle log dialog instead of starting a
        // replay.
        if (director.UserOnDefense)
        {
            BattleLogDialog.Show(true);
        }
        else
        {
            Replay();
        }
    }

    private void Replay()
    {
        ReplayWorldSetup battleSetup = PostBattleManager.GetReplaySetup(World);

        // A null setup from PostBattleManager means nothing can be replayed, so the click does
        // nothing.
        if (battleSetup != null)
        {
            Session.Instance.Scenes.GoToWorldSetup(battleSetup, null, null);
        }
    }

    public void HomeClicked()
    {
        // PostBattleManager decides between the XP sequence and going home. The dialog closes
        // either way.
        PostBattleManager.ShowPostBattleXpSequenceOrGoHome(World);
        Close();
    }

    private void TryShowRateGamePrompt()
    {
        RateGameDialog.ConsiderShowing(director);
    }

    public override void CloseFromEscKey()
    {
        // Don't close with ESC key
    }

    public static void Show(TileWorld world)
    {
        // The result is written into the world before the dialog exists, so Start and the reward
        // area read finished data.
        world.Setup.PopulateToBattleResult(world);
        
        var prefab = ResourceLoader.Instance.LoadWithFallback(config => config.uiConfig.postBattle) as GameObject;
        var psb = RootUI.AddDialogPrefab<PostBattleScreen>(prefab);
        // This is assigned after AddDialogPrefab returns. Unity calls Start later, before the
        // dialog's first update, so Start still sees the world here.
        psb.World = world;
    }

    private void SetupReturnTime()
    {
        // Create labels for each selected troop
        foreach (var tc in DialogBackgroundSceneView<TroopSelectView>.Instance.GetActiveTroopContainers())
        {
            if (!tc.HasTroop)
            {
                continue;
            }

            var labelObj = ResourceLoader.Instantiate(ReadyTimeLabelPrefab) as GameObject;

            labelObj.transform.parent = transform;
            labelObj.transform.localPosition = Vector3.zero;
            labelObj.transform.localRotation = Quaternion.identity;
            labelObj.transform.localScale = Vector3.one;
            
            TroopReadyTimeTrackingUI readyTimeTracker = labelObj.AddMissingComponent<TroopReadyTimeTrackingUI>();
            readyTimeTracker.Setup(tc, DialogBackgroundSceneView<TroopSelectView>.Instance.GetCamera());
        }
    }

    public void RepeatClicked()
    {
        // Reuses the same world setup rather than a replay setup, so the battle is played again.
        Session.Instance.Scenes.GoToWorldSetup(World.Setup, null, null);
    }

    private void DisableReplayButton()
    {
        // The Unity null check also covers a button that was never assigned in the inspector.
        if (replayButton)
        {
            replayButton.SetState(ButtonSymbol.ButtonState.Disabled);
            replayButton.Disable();
        }
    }
}
