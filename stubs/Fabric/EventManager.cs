// Stand-in for the Fabric audio middleware's FabricManager and EventManager: posted events and loaded
// audio assets are recorded, nothing plays. Both managers make themselves on first use.
using System.Collections.Generic;
using UnityEngine;

namespace Fabric
{
    public enum EventAction
    {
        PlaySound,
        StopSound,
        SetSwitch,
        AddPreset,
        RemovePreset,
    }

    public class FabricManager : MonoBehaviour
    {
        static FabricManager instance;

        /// <summary>Loaded assets by their unload name: the ident, "_", the object's name.</summary>
        readonly Dictionary<string, GameObject> LoadedAssets = new Dictionary<string, GameObject>();

        public static FabricManager Instance
        {
            get { return instance != null ? instance : (instance = Make<FabricManager>("FabricManager")); }
        }

        internal static T Make<T>(string name) where T : MonoBehaviour
        {
            T found = FindObjectOfType<T>();
            if (found != null) return found;
            var go = new GameObject(name);
            DontDestroyOnLoad(go);
            return go.AddComponent<T>();
        }

        public bool LoadAsset(GameObject prefab, string ident)
        {
            LoadedAssets[ident + "_" + prefab.name] = prefab;
            return true;
        }

        public bool UnloadAsset(string name)
        {
            return LoadedAssets.Remove(name);
        }
    }

    public class EventManager : MonoBehaviour
    {
        struct PostedEvent
        {
            public string name;
            public EventAction action;
            public GameObject parent;
        }

        static EventManager instance;

        readonly List<PostedEvent> Posted = new List<PostedEvent>();

        public static EventManager Instance
        {
            get { return instance != null ? instance : (instance = FabricManager.Make<EventManager>("EventManager")); }
        }

        public bool PostEvent(string eventName)
        {
            return PostEvent(eventName, EventAction.PlaySound, (GameObject)null);
        }

        public bool PostEvent(string eventName, GameObject parent)
        {
            return PostEvent(eventName, EventAction.PlaySound, parent);
        }

        public bool PostEvent(string eventName, EventAction action)
        {
            return PostEvent(eventName, action, (GameObject)null);
        }

        /// <summary>
        /// The parameter is dropped and the event is recorded with no parent, unlike Fabric, where
        /// this overload passes the parameter on to the action, such as the switch name for
        /// SetSwitch.
        /// </summary>
        public bool PostEvent(string eventName, EventAction action, object parameter)
        {
            return PostEvent(eventName, action, (GameObject)null);
        }

        public bool PostEvent(string eventName, EventAction action, GameObject parent)
        {
            Posted.Add(new PostedEvent { name = eventName, action = action, parent = parent });
            return true;
        }

        /// <summary>An event plays from its last PlaySound on that parent until a StopSound for it.</summary>
        public bool IsEventActive(string eventName, GameObject parent)
        {
            // A PlaySound counts as active here until a StopSound is posted, even where real
            // Fabric's sound would have finished playing on its own.
            for (int i = Posted.Count - 1; i >= 0; i--)
            {
                var posted = Posted[i];
                if (posted.name == eventName && posted.parent == parent
                    && (posted.action == EventAction.PlaySound || posted.action == EventAction.StopSound))
                {
                    return posted.action == EventAction.PlaySound;
                }
            }
            return false;
        }
    }
}
