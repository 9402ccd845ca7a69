// Stand-in for UnityEngine.Application (Unity engine): the running program's facts; persistentDataPath is a
// writable folder (UNITY_PERSISTENT_DATA_PATH, or a folder in the temp directory).
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        static string s_PersistentDataPath;

        public static event LogCallback logMessageReceived;

        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static string version { get; set; } = "1.0";
        public static string unityVersion { get { return "5.6.0f1"; } }
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int targetFrameRate { get; set; } = -1;

        public static string persistentDataPath
        {
            get
            {
                if (s_PersistentDataPath == null)
                {
                    s_PersistentDataPath = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH")
                        ?? Path.Combine(Path.GetTempPath(), "unity-persistent-data");
                    Directory.CreateDirectory(s_PersistentDataPath);
                }
                return s_PersistentDataPath;
            }
            set { s_PersistentDataPath = value; }
        }

        // There are no scene files: loading a level (at the end of the frame) destroys every root object
        // not kept by DontDestroyOnLoad, then EngineLoop.SceneLoaded lets the host put the scene's objects in.
        public static int loadedLevel { get; internal set; }
        public static string loadedLevelName { get; internal set; } = "";
        public static void LoadLevel(string name) { EngineLoop.QueueLevel(name); }
        public static AsyncOperation LoadLevelAsync(string levelName) { EngineLoop.QueueLevel(levelName); return new AsyncOperation(); }

        public static void Quit() { }
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            if (logMessageReceived == null) return;
            // As in Unity, a handler that throws does not stop the caller: the exception goes to the console.
            foreach (LogCallback handler in logMessageReceived.GetInvocationList())
            {
                try { handler(condition, stackTrace, type); }
                catch (System.Exception e) { System.Console.Error.WriteLine(e); }
            }
        }
    }

    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        WindowsPlayer = 2,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        WebGLPlayer = 17,
        OSXWebPlayer = 3,
        WindowsWebPlayer = 5
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaLocalAreaNetwork
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese,
        Hungarian = Hugarian
    }
}
