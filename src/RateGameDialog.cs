/*
 * Asks the player to rate the game. ConsiderShowing runs after a battle and queues the prompt for
 * the next return to the canvas only when every criterion holds. The prompt is a configured custom
 * prefab when one loads, otherwise a basic two-button dialog. Confirming records the rating and
 * opens the rate URL; closing any other way records a dismissal.
 */
using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf.config;

public class RateGameDialog : BaseDialog
{
    /// <summary>
    /// Set by RateClicked before it closes, so Close does not also record a dismissal.
    /// </summary>
    private bool rated;

    protected override void Start()
    {
        base.Start();

        Populate();
    }

    private void Populate()
    {
    }


    public static void ConsiderShowing(BattleDirector director)
    {
        UserProfile profile = Session.Instance.Profile;
        bool userWon = director != null && director.UserWon;
        bool hasRateURL = AppUtils.HasRateGameURL();
        bool hasUserRated = profile.HasAlreadyRatedGame();
        int count = profile.Records.GetAttackCountSinceTime(profile.profileExtraTo.rateGameDismissedTime);
        Logger.LogCh("prompts",
            "Rate game prompt: Did user win? " + userWon + ", Is there a rate game URL? " + hasRateURL +
            ", Has the user not already rated the game? " + !hasUserRated +
            ", Castle level is " + profile.CastleLevel + " and required is " + Config.Globals.rateGameCastleLevel +
            ", Attack count is " + count + " and expected is " + Config.Globals.rateGameBattleCount
        );

        // Queued only when all five hold: the user won, a rate URL exists, castle level is at
        // least rateGameCastleLevel, the game is not yet rated and the attack count has reached
        // rateGameBattleCount. With a required count of 5, a count of 4 blocks it even after a
        // win.
        if(!userWon ||                                                  // The user won the previous battle
           !hasRateURL ||                                               // Can actually rate the game in releases outside the gitplay or app stores
           profile.CastleLevel < Config.Globals.rateGameCastleLevel ||  // Castle is high enough
           hasUserRated ||                                              // The user hasn't already rated the game
            count < Config.Globals.rateGameBattleCount)                 // And the user has won x amount of battles
        {
            Logger.LogCh("prompts", "Criteria are not met to show rate game prompt");
        }
        else
        {
            Logger.LogCh("prompts", "Criteria are met to show rate game prompt - queuein dialog for return to canvas");
            Session.Instance.Queues.QueueCanvasUnique(DoShowRateGamePrompt, typeof(RateGameDialog).Name);
        }
    }

    public void RateClicked()
    {
        Session.Instance.Profile.ConfirmRateGame();
        AppUtils.GoToRateGameURL();
        rated = true;
        Close();
    }

    public void DismissClicked()
    {
        Close();
    }

    /// <summary>
    /// Every close path, DismissClicked included, counts as a dismissal unless RateClicked set
    /// rated first.
    /// </summary>
    public override void Close()
    {
        if(!rated)
        {
            Session.Instance.Profile.DismissRateGame();
        }

        base.Close();
    }

    /// <summary>
    /// Returns right after adding a loaded custom prefab; the basic dialog is built only when no
    /// asset is configured or its prefab fails to load.
    /// </summary>
    private static void DoShowRateGamePrompt(CanvasHud obj)
    {
        // See if a dialog has been customized.
        UnityAsset asset = Config.Shared.uiConfig.rateGameDialog;
        if (asset != null)
        {
            GameObject prefab = ResourceLoader.Instance.Load(asset) as GameObject;

            if (prefab != null)
            {
                RootUI.AddDialogPrefab<RateGameDialog>(prefab);
                return;
            }
        }

        // Show default version if there's no custom dialog
        var buttons = new Dictionary<string, System.Action>();
        // The default dialog has no RateGameDialog instance, so its buttons call the profile's
        // dismiss and confirm methods directly.
        buttons.Add(Lang.Tran("rate-game-cancel","No, thanks!"), Session.Instance.Profile.DismissRateGame);
        buttons.Add(Lang.Tran("rate-game-confirm","Sure!"), () => {
            Session.Instance.Profile.ConfirmRateGame();
            AppUtils.GoToRateGameURL();
        });

        var body = new BasicDialog.DialogData("title-headline-1");
        body.Title = Lang.Tran("rate-game-title", "Rate Us!");
        string headLineKey = "rate-game-headline-" + EnvironmentPrefs.environment;
        // An environment-specific headline key wins when it has a translation; otherwise the
        // generic headline is used.
        body.Headline = (Lang.HasTran(headLineKey) ? Lang.Tran(headLineKey) : Lang.Tran("rate-game-headline", "Love Transformers?"));
        body.Body = Lang.Tran("rate-game-desc");
        body.Buttons = buttons;

        var dialog = BasicDialog.Show(body);
    }
}
