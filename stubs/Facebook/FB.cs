// Stand-in for the Facebook SDK for Unity (Facebook.Unity): Init completes at once, nobody is ever logged
// in, a login answers not logged in, app links are empty, and app events go nowhere.
using System.Collections.Generic;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
    }

    public interface ILoginResult : IResult
    {
    }

    public interface IAppLinkResult : IResult
    {
        string Url { get; }
    }

    /// <summary>
    /// Every callback gets this result, which has no members but an empty Url, unlike the SDK,
    /// whose results also carry fields such as Error, Cancelled and RawResult.
    /// </summary>
    class NoResult : ILoginResult, IAppLinkResult
    {
        public string Url { get { return string.Empty; } }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get { return null; } }

        public string UserId { get; private set; }
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn { get { return false; } }

        public static void Init(InitDelegate onInitComplete)
        {
            IsInitialized = true;
            if (onInitComplete != null) onInitComplete();
        }

        public static void ActivateApp()
        {
        }

        public static void LogAppEvent(string logEvent, float? valueToSum, Dictionary<string, object> parameters)
        {
        }

        public static void LogPurchase(float logPurchase, string currency, Dictionary<string, object> parameters)
        {
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            if (callback != null) callback(new NoResult());
        }

        public static void GetAppLink(FacebookDelegate<IAppLinkResult> callback)
        {
            if (callback != null) callback(new NoResult());
        }

        public static class Mobile
        {
            public static void FetchDeferredAppLinkData(FacebookDelegate<IAppLinkResult> callback)
            {
                if (callback != null) callback(new NoResult());
            }
        }
    }
}
