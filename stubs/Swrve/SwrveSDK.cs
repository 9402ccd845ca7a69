// Stand-in for the Swrve analytics SDK (SwrveSDK, SwrveConfig, SwrveLog): Init marks it initialised and
// every event or update is dropped; nothing is sent.
using System.Collections.Generic;
using UnityEngine;

namespace Swrve
{
    public class SwrveConfig
    {
        public string AppVersion;
        public bool AutoDownloadCampaignsAndResources;
        public bool PushNotificationEnabled;
        public bool TalkEnabled;
        public string UserId;
    }

    public class SwrveSDK
    {
        public bool Initialised { get; private set; }

        public void Init(MonoBehaviour container, int appId, string apiKey, SwrveConfig config)
        {
            Initialised = true;
            SwrveLog.Log("Swrve stand-in initialised for user " + config.UserId + "; events are not sent");
        }

        public void OnSwrveDestroy() { }
        public void OnSwrvePause() { }
        public void OnSwrveResume() { }
        public void SendQueuedEvents() { }
        public void Purchase(string item, string currency, int cost, int quantity) { }
        public void Iap(int quantity, string productId, double productPrice, string currency) { }
        public void NamedEvent(string name, Dictionary<string, string> payload) { }
        public void UserUpdate(Dictionary<string, string> attributes) { }
        public void RegistrationIdReceived(string registrationId) { }
    }
}

public static class SwrveLog
{
    public enum SwrveLogType
    {
        Info,
        Warning,
        Error,
    }

    public delegate void SwrveLogEventHandler(SwrveLogType type, object message, string tag);

    public static event SwrveLogEventHandler OnLog;

    public static bool Verbose = true;

    internal static void Log(object message)
    {
        if (Verbose && OnLog != null) OnLog(SwrveLogType.Info, message, "swrve");
    }
}
