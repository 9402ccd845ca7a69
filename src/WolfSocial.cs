/*
 * Handles sign-in to Google Play Games, Unity Social (Game Center) and Facebook for startup and
 * for the in-game settings. It records each outcome in DeviceSettings statuses, which the ID
 * getters then check. StartupTask is a coroutine that tries Google Play and then Facebook. For
 * each, it polls once per frame until a callback clears a local flag or a timeout passes, and
 * reports progress across the methods it tries. Facebook sign-in relies on FacebookInit having
 * been called, since both share the static init flags. In-game login methods show a transition,
 * authenticate and restart the app when a status becomes enabled. Achievements are reported to
 * Google Play at full progress.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.torvinex.rpc.userservice;
using com.torvinex.wolf.config;
using Facebook.Unity;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class WolfSocial
{
    /// <summary>
    /// Set true only by the init callback, never reset here.
    /// </summary>
    private static bool wasFacebookInit;
    /// <summary>
    /// True from the FB.Init call until its callback runs. If the callback never arrives it stays
    /// true, so later FacebookInit calls do nothing.
    /// </summary>
    private static bool isFacebookIniting;
    /// <summary>
    /// Created only after Facebook init completes outside the editor; until then DeepLinkingCheck
    /// does nothing.
    /// </summary>
    private static PromoCode.DeepLinking deepLinking;
    /// <summary>
    /// Built once and reused on every FB.Init call.
    /// </summary>
    private static InitDelegate onFacebookInit;
    /// <summary>
    /// Built once on the first ShowAchievementsUI that needs a login, then reused.
    /// </summary>
    private static Action showAchievementsAfterLogin;

    static WolfSocial()
    {
    }

    // ------------- External ID getters ------------- //

    public static string GetGameCenterId()
    {
        // Returns null in dev login, when not authenticated, or when the Game Center status is
        // Unknown. A LoginDisabled status still passes, because only Unknown is excluded.
        var gameCenterId = !DeviceSettings.DevLogin && Social.localUser.authenticated &&
                           DeviceSettings.GameCenterStatus != DeviceSettings.SocialStatus.Unknown
            ? Social.localUser.id
            : null;
        Logger.InfoCh("social", "GetGameCenterId " + (gameCenterId ?? "NONE"));
        return gameCenterId;
    }

    public static string GetGooglePlayId()
    {
        // Same gate as the Game Center getter: only dev login, an Unknown status or an
        // unauthenticated or missing local user yield null. LoginDisabled is not checked.
        if (!DeviceSettings.DevLogin &&
            DeviceSettings.GooglePlayStatus != DeviceSettings.SocialStatus.Unknown &&
            PlayGamesPlatform.Instance.localUser != null &&
            PlayGamesPlatform.Instance.localUser.authenticated)
        {
            Logger.InfoCh("social", "GetGooglePlayId " + PlayGamesPlatform.Instance.localUser.id);
            return PlayGamesPlatform.Instance.localUser.id;
        }

        // The nested conditional logs a reason for the null result, checking dev login, status,
        // local user and authentication in that order.
        Logger.InfoCh("social", "GetGooglePlayId NONE because " + (!DeviceSettings.DevLogin
                                                       ? (DeviceSettings.GooglePlayStatus !=
                                                          DeviceSettings.SocialStatus.Unknown
                                                              ? (PlayGamesPlatform.Instance.localUser != null
                                                                    ? (PlayGamesPlatform.Instance.localUser.authenticated
                                                                        ? @"NO REASON, IT JUST IS"
                                                                        : "local user not authenticated")
                                                                    : "localUser null")
                                                              : "login disabled")
                                                       : "dev login"));

        return null;
    }

    /// <summary>
    /// Uses the same gate as GetGooglePlayId. The local user is cast to PlayGamesLocalUser, and any
    /// exception from the cast or token read is logged and turned into null.
    /// </summary>
    public static string GetGooglePlayIdToken()
    {
        if (!DeviceSettings.DevLogin &&
            DeviceSettings.GooglePlayStatus != DeviceSettings.SocialStatus.Unknown &&
            PlayGamesPlatform.Instance.localUser != null &&
            PlayGamesPlatform.Instance.localUser.authenticated)
        {
            try
            {
                var user = ((PlayGamesLocalUser)PlayGamesPlatform.Instance.localUser);
                var idToken = user.idToken;
                Logger.InfoCh("social", "GetGooglePlayIdToken " + (string.IsNullOrEmpty(idToken) ? "NONE" : "present"));
                return idToken;
            }
            catch (Exception e)
            {
                Logger.ErrorCh("social", "Exception when getting Google Play idToken" + e);
                return null;
            }
        }

        Logger.InfoCh("social", "GetGooglePlayId NONE because " + (!DeviceSettings.DevLogin
                                                       ? (DeviceSettings.GooglePlayStatus !=
                                                          DeviceSettings.SocialStatus.Unknown
                                                              ? (PlayGamesPlatform.Instance.localUser != null
                                                                    ? (PlayGamesPlatform.Instance.localUser.authenticated
                                                                        ? @"NO REASON, IT JUST IS"
                                                                        : "local user not authenticated")
                                                                    : "localUser null")
                                                              : "login disabled")
                                                       : "dev login"));

        return null;
    }

    public static string GetFacebookId()
    {
        // Stricter than the other getters: the status must be exactly LoginEnabled and the SDK
        // must report a login.
        if (DeviceSettings.FacebookStatus == DeviceSettings.SocialStatus.LoginEnabled && FB.IsLoggedIn)
        {
            var userId = AccessToken.CurrentAccessToken.UserId;
            Logger.InfoCh("social", "GetFacebookId " + userId);
            return userId;
        }

        Logger.InfoCh("social", "GetFacebookId NONE");
        return null;
    }

    /// <summary>
    /// Always returns null.
    /// </summary>
    public static string GetUsername()
    {
        //NOOOP
        return null;
    }

// ------------- External initializations ------------- //
    public static void FacebookInit()
    {
        // Calling this while init is running or after it finished does nothing, so FB.Init is
        // requested once at most.
        if (!wasFacebookInit && !isFacebookIniting)
        {
            isFacebookIniting = true;
            if (onFacebookInit == null)
                onFacebookInit = delegate
                {
                    isFacebookIniting = false;
                    wasFacebookInit = true;
                    Logger.InfoCh("social", "Facebook Init complete");
                    Logger.InfoCh("social", "Facebook activating app");
                    FB.ActivateApp();
                    Logger.InfoCh("social", "Facebook activated app");
                    // Deep linking is set up only on a device, never in the editor.
                    if (!Application.isEditor)
                        deepLinking = new PromoCode.DeepLinking();
                };

            FB.Init(onFacebookInit);
        }
    }

    // ------------- Master login sequence ------------- //

    public static IEnumerator StartupTask(Action<string> taskListener = null,
        Action<float> progressListener = null)
    {
        Logger.InfoCh("social", "WolfSocial.StartupTask start");

        // Both sign-in waits use this same budget, so with both methods on, the startup can spend
        // up to twice the timeout. Having a saved cinta (UniqueDevice) picks the other
        // configured timeout.
        var timeGiven = TimeSpan.FromSeconds(HaveCinta()
            ? Config.Shared.globals.gameCenterLoginTimeoutWithCintaSeconds
            : Config.Shared.globals.gameCenterLoginTimeoutWithoutCintaSeconds);

        PlayGamesPlatform.DebugLogEnabled = true;

        Logger.InfoCh("social", "StartupTask GooglePlayStatus=" + DeviceSettings.GooglePlayStatus);

        // Google Play is tried unless its status is LoginDisabled, so Unknown is tried too.
        // Facebook is tried only when already LoginEnabled. numMethods is the progress
        // denominator.
        var numMethods = 0;
        var tryPlayGames = DeviceSettings.GooglePlayStatus != DeviceSettings.SocialStatus.LoginDisabled;
        if (tryPlayGames) numMethods++;
        var tryFacebook = DeviceSettings.FacebookStatus == DeviceSettings.SocialStatus.LoginEnabled;
        if (tryFacebook) numMethods++;

        // Counts finished methods and offsets progress. With both methods on and a 10 s budget, 5
        // s into the Google Play wait gives (0 + 0.5) / 2 = 0.25. 5 s into the Facebook wait,
        // after Google Play has counted, gives (1 + 0.5) / 2 = 0.75.
        var methodNumber = 0;
        if (tryPlayGames)
        {
            Logger.InfoCh("social",
                "PlayGamesPlatform.Instance.localUser.Authenticate already authenticated=" +
                PlayGamesPlatform.Instance.localUser.authenticated);
            // An already authenticated user skips the wait and does not increment methodNumber, so
            // Facebook progress then starts from 0.
            if (!PlayGamesPlatform.Instance.localUser.authenticated)
            {
                if (taskListener != null)
                {
                    taskListener(Lang.Tran("loading-googleplay", "Connecting to Google Play"));
                }

                // Captured by the callback closure; setting it ends the polling loop below.
                var triedAuth = false;
                PlayGamesPlatform.Instance.Authenticate(delegate(bool authenticated)
                {
                    Logger.InfoCh("social",
                        "PlayGamesPlatform.Instance.localUser.Authenticate -> " + authenticated);
                    if (authenticated)
                    {
                        DeviceSettings.GooglePlayStatus = DeviceSettings.SocialStatus.LoginEnabled;
                    }
                    else
                    {
                        // A failed attempt stores LoginDisabled, so the next startup will not try
                        // Google Play.
                        DeviceSettings.GooglePlayStatus = DeviceSettings.SocialStatus.LoginDisabled;
                    }

                    triedAuth = true;
                });

                var startAt = DateTime.Now;
                var timeoutAt = startAt + timeGiven;

                // The timeout only stops waiting; the authentication is not cancelled, and a late
                // callback still updates the stored status.
                while (!triedAuth && DateTime.Now < timeoutAt)
                {
                    if (progressListener != null)
                    {
                        progressListener((methodNumber + (float) (DateTime.Now - startAt).TotalSeconds /
                                          (float) timeGiven.TotalSeconds) / (float) numMethods);
                    }

                    yield return null;
                }

                if (!triedAuth)
                {
                    Logger.WarnCh("social", "Google Play login timed out");
                }

                methodNumber++;
            }
        }

        if (tryFacebook)
        {
            Logger.InfoCh("social", "FB.Login attempt FB.IsLoggedIn=" + FB.IsLoggedIn);

            // Waiting for init gets its own full budget before the login wait starts.
            var initTimeoutAt = DateTime.Now + timeGiven;
            while (isFacebookIniting && DateTime.Now < initTimeoutAt)
            {
                // wait for the Facebook init callback to complete
                yield return null;
            }


            if (wasFacebookInit)
            {
                if (!FB.IsLoggedIn)
                {
                    // Cleared by the login callback and polled below like triedAuth.
                    var awaitingAuth = true;
                    if (taskListener != null)
                    {
                        taskListener(Lang.Tran("loading-facebook", "Connecting to Facebook"));
                    }

                    //Call FB.Login and provide a callback
                    FB.LogInWithReadPermissions(new List<string>(),
                        delegate(ILoginResult res)
                        {
                            if (FB.IsLoggedIn)
                            {
                                Logger.InfoCh("social",
                                    "FB.Login result IsLoggedIn=" + FB.IsLoggedIn + " UserId=" +
                                    AccessToken.CurrentAccessToken.UserId);
                                DeviceSettings.FacebookStatus = DeviceSettings.SocialStatus.LoginEnabled;
                            }
                            else
                            {
                                Logger.InfoCh("social", "FB.Login result IsLoggedIn=" + FB.IsLoggedIn);
                                // A failed or cancelled login stores LoginDisabled, which turns
                                // off Facebook on the next startup.
                                DeviceSettings.FacebookStatus = DeviceSettings.SocialStatus.LoginDisabled;
                            }

                            awaitingAuth = false;
                        });

                    var startAt = DateTime.Now;
                    var timeoutAt = startAt + timeGiven;

                    while (awaitingAuth && DateTime.Now < timeoutAt)
                    {
                        if (progressListener != null)
                        {
                            progressListener((methodNumber + (float) (DateTime.Now - startAt).TotalSeconds /
                                              (float) timeGiven.TotalSeconds) / (float) numMethods);
                        }

                        yield return null;
                    }

                    if (awaitingAuth)
                    {
                        Logger.WarnCh("social", "Facebook login timed out");
                    }
                }
                else
                {
                    Logger.InfoCh("social", "Facebook user already logged in");
                }
            }
            else if (isFacebookIniting)
            {
                Logger.WarnCh("social", "Facebook init timed out");
            }
            else
            {
                Logger.WarnCh("social", "Facebook was not inited");
            }

            methodNumber++;
        }

        Logger.InfoCh("social", "StartupTask end");
    }

    private static bool HaveCinta()
    {
        return UniqueDevice.HaveCinta();
    }

    // ------------- In-game settings functions ------------- //

    public static void InGameGoogleLogin(Action onDone = null)
    {
        // Every branch below either releases this lock or hands it to App.Instance.Restart.
        var transitionLock = Transition.Show(TransitionType.Default);

        Logger.InfoCh("social",
            "WolfSocial.InGameGoogleLogin already authenticated=" + PlayGamesPlatform.Instance.localUser.authenticated);
        // GetGooglePlayId also requires no dev login and a non-Unknown status, so those cases go
        // through Authenticate again.
        if (PlayGamesPlatform.Instance.localUser.authenticated && !string.IsNullOrEmpty(GetGooglePlayId()))
        {
            if (DeviceSettings.GooglePlayStatus != DeviceSettings.SocialStatus.LoginEnabled)
            {
                DeviceSettings.GooglePlayStatus = DeviceSettings.SocialStatus.LoginEnabled;
                App.Instance.Restart(transitionLock);
            }
            else
            {
                transitionLock.Release();
            }

            // onDone runs even after a restart has been requested.
            if (onDone != null)
            {
                onDone();
            }
        }
        else
        {
            PlayGamesPlatform.Instance.Authenticate(delegate(bool authenticated)
            {
                Logger.InfoCh("social", "WolfSocial.InGameGoogleLogin.Authenticate -> " + authenticated);
                if (authenticated)
                {
                    Logger.InfoCh("social",
                        "WolfSocial.InGameGoogleLogin.Authenticate login " + GetGooglePlayId());

                    // In dev login a successful authentication does not restart; a dialog lets the
                    // user turn dev login off and restart, or ignore the login.
                    if (DeviceSettings.DevLogin)
                    {
                        transitionLock.Release();
                        var promptDialog =
                            "Authenticated, but we're in dev login mode. So you can either disable dev login and restart the app to carry on like a normal user would, or just ignore the fact that we're logged in for now and carry on.";
                        BasicDialog.Show(promptDialog,
                            new Dictionary<string, Action>
                            {
                                {
                                    "Disable DevLogin",
                                    () =>
                                    {
                                        DeviceSettings.GooglePlayStatus =
                                            DeviceSettings.SocialStatus.LoginEnabled;
                                        DeviceSettings.DevLogin = false;
                                        if (onDone != null)
                                        {
                                            onDone();
                                        }
                                        App.Instance.RestartWithTransition();
                                    }
                                },
                                {
                                    "Just Forget It",
                                    () =>
                                    {
                                        if (onDone != null)
                                        {
                                            onDone();
                                        }
                                    }
                                }
                            }
                        );
                        Logger.WarnCh("social",
                            "WolfSocial.InGameGoogleLogin attempted as a DevLogin. This will probably not work because DevLogins bypass the google play authentication.");
                    }
                    else
                    {
                        // onDone runs before Restart is requested.
                        DeviceSettings.GooglePlayStatus = DeviceSettings.SocialStatus.LoginEnabled;
                        if (onDone != null)
                        {
                            onDone();
                        }
                        App.Instance.Restart(transitionLock);
                    }
                }
                else
                {
                    transitionLock.Release();
                    // A failed in-game attempt resets the status to Unknown instead of
                    // LoginDisabled, so the next startup tries Google Play again.
                    DeviceSettings.GooglePlayStatus = DeviceSettings.SocialStatus.Unknown;
                    if (onDone != null)
                    {
                        onDone();
                    }
                }
            });
        }
    }

    public static void InGameGoogleLogout()
    {
        Logger.InfoCh("social",
            "WolfSocial.InGameGoogleLogout already authenticated=" +
            PlayGamesPlatform.Instance.localUser.authenticated);
        // The status is disabled whether or not the user was signed in.
        DeviceSettings.GooglePlayStatus = DeviceSettings.SocialStatus.LoginDisabled;

        // Gotta update the saved key
        if (DeviceSettings.AuthLoginBy == LoginBy.GOOGLE_PLAY)
        {
            DeviceSettings.AuthLoginBy = LoginBy.UNKNOWN;
        }

        // Sign-out and restart happen only for an authenticated user; otherwise only the stored
        // settings change.
        if (PlayGamesPlatform.Instance.localUser.authenticated)
        {
            PlayGamesPlatform.Instance.SignOut();
            App.Instance.RestartWithTransition();
        }
    }

    public static void InGameGameCenterLogin(Action onDone = null)
    {
        Logger.InfoCh("social",
            "WolfSocial.InGameGameCenterLogin already authenticated=" + Social.localUser.authenticated);
        if (Social.localUser.authenticated && !string.IsNullOrEmpty(GetGameCenterId()))
        {
            // Restarts through RestartWithTransition, since no transition lock exists on this
            // path.
            if (DeviceSettings.GameCenterStatus != DeviceSettings.SocialStatus.LoginEnabled)
            {
                DeviceSettings.GameCenterStatus = DeviceSettings.SocialStatus.LoginEnabled;
                App.Instance.RestartWithTransition();
            }

            if (onDone != null)
            {
                onDone();
            }
        }
        else
        {
            var transition = Transition.Show(TransitionType.Default);
            Social.localUser.Authenticate(delegate(bool authenticated)
            {
                Logger.InfoCh("social", "Social.localUser.Authenticate -> " + authenticated);
                if (authenticated)
                {
                    DeviceSettings.GameCenterStatus = DeviceSettings.SocialStatus.LoginEnabled;
                    App.Instance.Restart(transition);
                }
                else
                {
                    transition.Release();
                    // A failed attempt resets the status to Unknown, as in the Google flow.
                    DeviceSettings.GameCenterStatus = DeviceSettings.SocialStatus.Unknown;
                }

                if (onDone != null)
                {
                    onDone();
                }
            });
        }
    }

    public static void InGameGameCenterLogout()
    {
        Logger.InfoCh("social",
            "WolfSocial.InGameGameCenterLogout already authenticated=" + Social.localUser.authenticated);
        DeviceSettings.GameCenterStatus = DeviceSettings.SocialStatus.LoginDisabled;

        // Gotta update the saved key
        if (DeviceSettings.AuthLoginBy == LoginBy.GAME_CENTER)
        {
            DeviceSettings.AuthLoginBy = LoginBy.UNKNOWN;
        }

        // Game Center has no sign-out call here; an authenticated user gets a restart so the
        // disabled status takes effect.
        if (Social.localUser.authenticated)
        {
            App.Instance.RestartWithTransition();
        }
    }

    public static void InGameFacebookLogin(Action onDone = null)
    {
        // An existing session counts only with a current access token that carries a non-empty
        // user ID.
        if (FB.IsLoggedIn && AccessToken.CurrentAccessToken != null &&
            !string.IsNullOrEmpty(AccessToken.CurrentAccessToken.UserId))
        {
            if (DeviceSettings.FacebookStatus != DeviceSettings.SocialStatus.LoginEnabled)
            {
                DeviceSettings.FacebookStatus = DeviceSettings.SocialStatus.LoginEnabled;
                App.Instance.RestartWithTransition();
            }

            if (onDone != null)
            {
                onDone();
            }
        }
        else
        {
            var transition = Transition.Show(TransitionType.Default);
            FB.LogInWithReadPermissions(new List<string>(), delegate(ILoginResult res)
            {
                if (FB.IsLoggedIn)
                {
                    DeviceSettings.FacebookStatus = DeviceSettings.SocialStatus.LoginEnabled;
                    App.Instance.Restart(transition);
                }
                else
                {
                    transition.Release();
                    // Unlike the Google and Game Center flows, a failed Facebook login stores
                    // LoginDisabled.
                    DeviceSettings.FacebookStatus = DeviceSettings.SocialStatus.LoginDisabled;
                }

                if (onDone != null)
                {
                    onDone();
                }
            });
        }
    }

    public static void InGameFacebookLogout()
    {
        // Only the stored status changes; no SDK logout or restart happens. GetFacebookId then
        // returns null because it requires LoginEnabled.
        DeviceSettings.FacebookStatus = DeviceSettings.SocialStatus.LoginDisabled;
    }

    // ---------- Social API -----------

    public static void AwardAchievement(QuestTemplate template)
    {
        Logger.InfoCh("social", "About to award achievement for " + template);
        // A null template is logged and ignored.
        if (template == null)
        {
            return;
        }

        // The template's Google Play ID is resolved through config and reported directly, without
        // loading the achievement list first.
        AwardSocialAchievementBlindly(PlayGamesPlatform.Instance,
            ConfigUtils.Resolve(template.googlePlayId), template.id);
    }

    private static void AwardSocialAchievement(ISocialPlatform api, string apiAchievementId,
        string templateId)
    {
        Logger.InfoCh("social",
            "Achievement " + apiAchievementId + " " + templateId + " preparing to award, authenticated: " +
            api.localUser.authenticated + " API: " + api);
        if (api.localUser.authenticated && !string.IsNullOrEmpty(apiAchievementId))
        {
            // Reports progress only if the platform's achievement descriptions include the
            // requested ID.
            api.LoadAchievementDescriptions(delegate(IAchievementDescription[] achievements)
            {
                Logger.InfoCh("social", "Achievement description count: " + achievements.Length);
                foreach (var a in achievements)
                {
                    Logger.InfoCh("social", "Comparing with achievement: " + a.id);
                    if (a.id == apiAchievementId)
                    {
                        Logger.InfoCh("social", "Achievement " + apiAchievementId + " " + templateId + " awarding");
                        api.ReportProgress(apiAchievementId, 100.0, delegate(bool res)
                        {
                            Logger.InfoCh("social",
                                "Achievement " + apiAchievementId + " " + templateId + " incremented: " + res);
                        });
                        // Stops at the first match, which also skips the not-found warning.
                        return;
                    }
                }

                Logger.WarnCh("social", "Achievement " + templateId + " " + apiAchievementId + " not found");
            });
        }
    }

    private static void AwardSocialAchievementBlindly(ISocialPlatform api, string apiAchievementId,
        string templateId)
    {
        // Nothing is reported when the user is not authenticated or the resolved ID is empty.
        // 100.0 is full completion on the 0 to 100 progress scale.
        if (api.localUser.authenticated && !string.IsNullOrEmpty(apiAchievementId))
        {
            Logger.InfoCh("social",
                "Achievement " + apiAchievementId + " " + templateId + " awarding");
            api.ReportProgress(apiAchievementId, 100.0, delegate(bool res)
            {
                Logger.InfoCh("social",
                    "Achievement " + apiAchievementId + " " + templateId + " incremented: " + res);
            });
        }
    }

    public static void ShowAchievementsUI()
    {
        Logger.InfoCh("UI", "Show achievement UI");
        // Uses GetGooglePlayId as the check, so dev login or an Unknown status also leads to the
        // login path.
        var social = !string.IsNullOrEmpty(GetGooglePlayId());
        if (social)
        {
            Logger.LogCh("UI", "Google play is authenticated");
            PlayGamesPlatform.Instance.ShowAchievementsUI();
        }
        else
        {
            Logger.LogCh("UI", "Google play is not authenticated - Log In");
            if (showAchievementsAfterLogin == null)
                showAchievementsAfterLogin = delegate
                {
                    // onDone also runs after failed or declined logins, so authentication is
                    // checked again before opening the UI.
                    if (PlayGamesPlatform.Instance.IsAuthenticated()) PlayGamesPlatform.Instance.ShowAchievementsUI();
                };
            InGameGoogleLogin(showAchievementsAfterLogin);
        }
    }

    public static void DeepLinkingCheck()
    {
        // Does nothing until Facebook init has completed outside the editor.
        if (deepLinking != null)
            deepLinking.Init(new PromoCode.PromoCodes());
    }
}
