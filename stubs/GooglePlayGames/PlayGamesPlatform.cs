// Stand-in for Google Play Games for Unity (GooglePlayGames): the local user is never signed in, sign-in
// answers false, achievements are not sent and no UI is shown.
using System;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesLocalUser : ILocalUser
    {
        public string userName { get { return string.Empty; } }
        public string id { get { return string.Empty; } }
        public string idToken { get { return string.Empty; } }
        public bool authenticated { get { return false; } }

        public void Authenticate(Action<bool> callback)
        {
            if (callback != null) callback(false);
        }
    }

    public class PlayGamesPlatform : ISocialPlatform
    {
        static readonly PlayGamesPlatform instance = new PlayGamesPlatform();
        readonly PlayGamesLocalUser user = new PlayGamesLocalUser();

        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance { get { return instance; } }

        public ILocalUser localUser { get { return user; } }

        public void Authenticate(Action<bool> callback)
        {
            user.Authenticate(callback);
        }

        public bool IsAuthenticated()
        {
            return user.authenticated;
        }

        public void SignOut()
        {
        }

        public void ShowAchievementsUI()
        {
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (callback != null) callback(false);
        }

        public void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback)
        {
            // Answers at once with an empty array, whereas Play Games loads the game's achievement
            // descriptions from the service.
            if (callback != null) callback(new IAchievementDescription[0]);
        }
    }
}
