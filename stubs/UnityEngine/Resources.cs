// Stand-in for UnityEngine.Resources, TextAsset and AsyncOperation (Unity engine). There is no art: a
// TextAsset is read from `<Resources.Root>/<path>.bytes` (or .txt), where Resources.Root is the
// UNITY_RESOURCES_PATH environment variable or the Resources folder beside the program; a GameObject or
// engine asset comes back as a blank placeholder; anything else as null. The project's own assets (prefabs
// with their scripts, links, ...) are not here: a host stands them in at their paths with Add and AddPrefab.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        static string s_Root;
        static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();
        static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();

        public static string Root
        {
            get
            {
                return s_Root ?? Environment.GetEnvironmentVariable("UNITY_RESOURCES_PATH")
                    ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources");
            }
            set { s_Root = value; s_Loaded.Clear(); }
        }

        public static void Add(string path, Object asset)
        {
            s_Assets[path] = asset;
            s_Loaded.Clear();
        }

        // A prefab at path holding these scripts; as an asset, they get no Awake or OnEnable until it is instantiated.
        public static GameObject AddPrefab(string path, params Type[] components)
        {
            var prefab = new GameObject(Path.GetFileName(path), false);
            prefab.SetActiveRaw(false);
            foreach (var component in components) prefab.AddComponent(component);
            prefab.SetActiveRaw(true);
            Add(path, prefab);
            return prefab;
        }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            var key = systemTypeInstance.FullName + ":" + path;
            Object found;
            if (s_Loaded.TryGetValue(key, out found) && found != null) return found;
            found = Make(path, systemTypeInstance);
            if (found != null) s_Loaded[key] = found;
            return found;
        }

        static Object Make(string path, Type type)
        {
            Object added;
            if (s_Assets.TryGetValue(path, out added) && type.IsInstanceOfType(added)) return added;
            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                foreach (var extension in new[] { ".bytes", ".txt" })
                {
                    var file = Path.Combine(Root, path + extension);
                    if (File.Exists(file)) return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
                }
                if (type == typeof(TextAsset)) return null;
            }
            var name = Path.GetFileName(path);
            if (type.IsAssignableFrom(typeof(GameObject))) return new GameObject(name, false);
            if (type.Assembly == typeof(Object).Assembly && !typeof(Component).IsAssignableFrom(type)
                && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
            {
                var asset = (Object)Activator.CreateInstance(type);
                asset.name = name;
                return asset;
            }
            return null;
        }

        public static T[] FindObjectsOfTypeAll<T>() where T : Object { return Array.ConvertAll(Object.FindObjects(typeof(T), true), o => (T)o); }
        public static void UnloadAsset(Object assetToUnload) { }
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }

    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;

        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }

        public byte[] bytes { get { return m_Bytes; } }
        public string text { get { return Encoding.UTF8.GetString(m_Bytes); } }
        public override string ToString() { return text; }
    }

    // Every operation here finishes at once.
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get { return true; } }
        public float progress { get { return 1f; } }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

        public static ScriptableObject CreateInstance(Type type)
        {
            var instance = (ScriptableObject)Activator.CreateInstance(type, true);
            EngineLoop.CallMessage(instance, "Awake");
            EngineLoop.CallMessage(instance, "OnEnable");
            return instance;
        }
    }

    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }
}
