// Stand-in for the rest of the Unity engine that the game touches: particles, lights, audio components,
// downloads (WWW: there is no network, every request fails at once), asset bundles and their cache, the
// Android bridge, IMGUI (draws nothing, no clicks), the profiler and the on-screen keyboard.
using System;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public bool isPaused { get; private set; }
        /// <summary>
        /// IsAlive always returns false here, even right after Play. Unity returns true while the
        /// system is emitting or still has live particles.
        /// </summary>
        public bool IsAlive() { return false; }
        public void Play() { isPlaying = true; isPaused = false; }
        public void Stop() { isPlaying = false; isPaused = false; }
        public void Pause() { isPlaying = false; isPaused = true; }
        public bool enableEmission { get; set; } = true;
        public float emissionRate { get; set; } = 10f;
    }

    public class ReflectionProbe : Behaviour
    {
    }

    public static class StaticBatchingUtility
    {
        public static void Combine(GameObject staticBatchRoot) { }
    }

    public class Light : Behaviour
    {
        public LightType type { get; set; } = LightType.Point;
        public LightShadows shadows { get; set; }
    }

    public enum LightType
    {
        Directional = 1,
        Point = 2
    }

    public enum LightShadows
    {
        None = 0,
        Soft = 2
    }

    public class AudioClip : Object
    {
    }

    public class AudioListener : Behaviour
    {
    }

    public class AudioSource : Behaviour
    {
        public bool playOnAwake { get; set; } = true;
        public void Play() { }
        public void Stop() { }
    }

    public enum ThreadPriority
    {
        Low = 0,
        Normal = 2
    }

    public sealed class WWW : CustomYieldInstruction, IDisposable
    {
        public WWW(string url) { this.url = url; }

        public string url { get; private set; }
        public override bool keepWaiting { get { return false; } }
        public bool isDone { get { return true; } }
        public float progress { get { return 1f; } }
        public string error { get { return "WWW is not available: no network in this build (" + url + ")"; } }
        public byte[] bytes { get { return new byte[0]; } }
        public AssetBundle assetBundle { get { return null; } }
        public ThreadPriority threadPriority { get; set; } = ThreadPriority.Normal;

        public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }
        public static WWW LoadFromCacheOrDownload(string url, Hash128 hash, uint crc) { return new WWW(url); }
        public void Dispose() { }
    }

    public class AssetBundle : Object
    {
        public T LoadAsset<T>(string name) where T : Object { return null; }
        public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object { return new AssetBundleRequest(); }
        public string[] GetAllScenePaths() { return new string[0]; }
        public void Unload(bool unloadAllLoadedObjects) { }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get { return null; } }
    }

    public struct Hash128
    {
        string m_Text;

        public static Hash128 Parse(string hashString) { return new Hash128 { m_Text = hashString }; }
        public override string ToString() { return m_Text ?? "00000000000000000000000000000000"; }
    }

    // Nothing is ever cached.
    public static class Caching
    {
        public static long maximumAvailableDiskSpace { get; set; } = long.MaxValue;
        public static long spaceOccupied { get { return 0; } }
        public static long spaceFree { get { return maximumAvailableDiskSpace; } }
        public static bool IsVersionCached(string url, Hash128 hash) { return false; }
        public static bool CleanCache() { return true; }
    }

    // The Android bridge: there is no Java side here, so calls do nothing and return defaults.
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { }

        public void Call(string methodName, params object[] args) { }
        public T Call<T>(string methodName, params object[] args) { return default(T); }
        public void CallStatic(string methodName, params object[] args) { }
        public T CallStatic<T>(string methodName, params object[] args) { return default(T); }
        public T Get<T>(string fieldName) { return default(T); }
        public T GetStatic<T>(string fieldName) { return default(T); }
        public void Dispose() { }
    }

    public sealed class AndroidJavaException : Exception
    {
    }

    public static class AndroidJNI
    {
        public static int AttachCurrentThread() { return 0; }
        public static IntPtr ExceptionOccurred() { return IntPtr.Zero; }
        public static void ExceptionDescribe() { }
        public static void ExceptionClear() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public static class Profiler
    {
        /// <summary>
        /// This property and the four methods below all report the managed heap size from
        /// GC.GetTotalMemory. In Unity they report distinct memory figures.
        /// </summary>
        public static uint usedHeapSize { get { return (uint)GC.GetTotalMemory(false); } }
        public static void BeginSample(string name) { }
        public static void EndSample() { }
        public static long GetMonoHeapSize() { return GC.GetTotalMemory(false); }
        public static long GetMonoUsedSize() { return GC.GetTotalMemory(false); }
        public static uint GetTotalAllocatedMemory() { return (uint)GC.GetTotalMemory(false); }
        public static long GetTotalReservedMemory() { return GC.GetTotalMemory(false); }
    }

    public class TouchScreenKeyboard
    {
        public static bool hideInput { get; set; }
    }

    public enum FontStyle
    {
        Bold
    }

    public class GUIStyleState
    {
        public Color textColor { get; set; }
        public Texture2D background { get; set; }
    }

    public class GUIStyle
    {
        public GUIStyle() { }
        /// <summary>
        /// Only fontSize and fontStyle are copied, so normal and fixedWidth keep their defaults.
        /// Unity's copy constructor copies the whole style.
        /// </summary>
        public GUIStyle(GUIStyle other) { fontSize = other.fontSize; fontStyle = other.fontStyle; }

        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public float fixedWidth { get; set; }

        /// <summary>
        /// The string is ignored and a fresh empty style is returned. Unity looks the name up as a
        /// style in the current skin.
        /// </summary>
        public static implicit operator GUIStyle(string str) { return new GUIStyle(); }
    }

    public class GUISkin : Object
    {
        public GUIStyle verticalScrollbar { get; set; } = new GUIStyle();
        public GUIStyle verticalScrollbarThumb { get; set; } = new GUIStyle();
    }

    public sealed class GUILayoutOption
    {
    }

    // Immediate-mode GUI: nothing is drawn and nothing is ever clicked.
    public static class GUI
    {
        public static Color color { get; set; } = Color.white;
        public static GUISkin skin { get; set; } = new GUISkin();
        public static bool Button(Rect position, string text) { return false; }
        public static void Label(Rect position, string text) { }
        public static void Label(Rect position, string text, GUIStyle style) { }
    }

    public static class GUILayout
    {
        public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
        public static void Space(float pixels) { }
        public static void FlexibleSpace() { }
        public static bool Button(string text, params GUILayoutOption[] options) { return false; }
        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return false; }
        public static void Label(string text, params GUILayoutOption[] options) { }
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { }
        public static string TextField(string text, params GUILayoutOption[] options) { return text; }
        public static bool Toggle(bool value, string text, GUIStyle style, params GUILayoutOption[] options) { return value; }
        public static int SelectionGrid(int selected, string[] texts, int xCount, params GUILayoutOption[] options) { return selected; }
        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void EndVertical() { }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle style) { return scrollPosition; }
        public static void EndScrollView() { }
    }

    public static class GUIUtility
    {
    }
}
