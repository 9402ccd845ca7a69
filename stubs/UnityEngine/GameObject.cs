// Stand-in for UnityEngine.GameObject (Unity engine): a named, activatable holder of components in a
// Transform hierarchy. AddComponent starts serialized array and list fields that are null as empty ones and
// calls Awake and OnEnable, as Unity does.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        // Every live game object, for Find and FindObjectsOfType.
        internal static readonly List<GameObject> s_All = new List<GameObject>();

        internal readonly List<Component> m_Components = new List<Component>();
        readonly Transform m_Transform;
        bool m_ActiveSelf = true;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false)
        {
            s_All.Add(this);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (var type in components) AddComponent(type);
        }

        // Made without registering it (Instantiate registers the copy once it is put together).
        internal GameObject(string name, bool unused)
        {
            this.name = name;
            m_Transform = new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any int is stored here; Unity accepts only layers 0 to 31 and logs an error for other
        /// values.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is accepted as a tag here, and CompareTag and FindGameObjectsWithTag simply
        /// compare strings; Unity reports an error, or throws, for a tag that is not defined in the
        /// project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool isStatic { get; set; }
        public bool activeSelf { get { return m_ActiveSelf; } }

        // Unity's old name: reads activeInHierarchy, sets the active flag.
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

        public bool activeInHierarchy
        {
            get
            {
                if (!m_ActiveSelf || m_Destroyed) return false;
                var parent = m_Transform.parent;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        public bool CompareTag(string tag) { return this.tag == tag; }

        public void SetActive(bool value)
        {
            if (value == m_ActiveSelf) return;
            ChangeActivity(this, () => m_ActiveSelf = value);
        }

        internal void SetActiveRaw(bool value) { m_ActiveSelf = value; }

        // Runs a change that can turn parts of the hierarchy on or off, then tells the components.
        internal static void ChangeActivity(GameObject root, Action change)
        {
            var nodes = new List<GameObject>();
            Collect(root, nodes, true);
            var before = nodes.ConvertAll(n => n.activeInHierarchy);
            change();
            for (int i = 0; i < nodes.Count; i++)
            {
                bool now = nodes[i].activeInHierarchy;
                if (now == before[i]) continue;
                foreach (var c in nodes[i].m_Components.ToArray())
                {
                    var b = c as Behaviour;
                    if (b == null || b.m_Destroyed) continue;
                    if (now) { if (nodes[i].activeInHierarchy) b.Activate(); }
                    else b.Deactivate(true);
                }
            }
        }

        internal void ActivateTree()
        {
            var nodes = new List<GameObject>();
            Collect(this, nodes, false);
            foreach (var node in nodes)
                foreach (var c in node.m_Components.ToArray())
                {
                    var b = c as Behaviour;
                    if (b != null && !b.m_Destroyed && node.activeInHierarchy) b.Activate();
                }
        }

        static void Collect(GameObject go, List<GameObject> nodes, bool includeInactive)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            nodes.Add(go);
            foreach (var child in go.m_Transform.m_Children) Collect(child.gameObject, nodes, includeInactive);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(require.m_Type0) == null) AddComponent(require.m_Type0);
            var component = (Component)Activator.CreateInstance(componentType, true);
            // As in Unity, a serialized array or List<T> field that the script left null starts empty.
            for (var type = componentType; type != typeof(Component); type = type.BaseType)
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((field.IsPublic || field.IsDefined(typeof(SerializeField), false)) && !field.IsNotSerialized && !field.IsInitOnly && field.GetValue(component) == null
                        && (field.FieldType.IsArray || field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(List<>)))
                        field.SetValue(component, field.FieldType.IsArray ? Array.CreateInstance(field.FieldType.GetElementType(), 0) : Activator.CreateInstance(field.FieldType));
            component.m_GameObject = this;
            m_Components.Add(component);
            var behaviour = component as Behaviour;
            if (behaviour != null && activeInHierarchy) behaviour.Activate();
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (var c in m_Components) if (c is T) return (T)(object)c;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in m_Components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public Component GetComponent(string type)
        {
            foreach (var c in m_Components) if (c.GetType().Name == type) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            GetComponents(list);
            return list.ToArray();
        }

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            foreach (var c in m_Components) if (c is T) results.Add((T)(object)c);
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            var found = GetComponentsInChildren<T>(includeInactive);
            return found.Length > 0 ? found[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            GetComponentsInChildren(includeInactive, list);
            return list.ToArray();
        }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            var nodes = new List<GameObject>();
            Collect(this, nodes, includeInactive);
            foreach (var node in nodes)
                foreach (var c in node.m_Components) if (c is T) results.Add((T)(object)c);
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            var list = new List<Component>();
            GetComponentsInChildren(includeInactive, list);
            return list.FindAll(type.IsInstanceOfType).ToArray();
        }

        public T GetComponentInParent<T>()
        {
            var found = GetComponentsInParent<T>(false);
            return found.Length > 0 ? found[0] : default(T);
        }

        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            var list = new List<T>();
            for (var t = m_Transform; t != null; t = t.parent)
                if (includeInactive || t.gameObject.activeInHierarchy)
                    foreach (var c in t.gameObject.m_Components) if (c is T) list.Add((T)(object)c);
            return list.ToArray();
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (var c in m_Components.ToArray())
                if (c is MonoBehaviour && !c.m_Destroyed && EngineLoop.TryCallMethod(c, methodName, value)) received = true;
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        /// <summary>
        /// The options argument is ignored and every object is sent DontRequireReceiver, so no
        /// error is logged when nothing in the hierarchy has the method; in Unity, RequireReceiver
        /// logs that error.
        /// </summary>
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            var nodes = new List<GameObject>();
            Collect(this, nodes, false);
            foreach (var node in nodes) node.SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                var path = name.TrimStart('/');
                int slash = path.IndexOf('/');
                var rootName = slash < 0 ? path : path.Substring(0, slash);
                foreach (var go in s_All)
                {
                    if (go.m_Transform.parent != null || go.name != rootName || !go.activeInHierarchy) continue;
                    if (slash < 0) return go;
                    var t = go.m_Transform.Find(path.Substring(slash + 1));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            foreach (var go in s_All) if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            var all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return s_All.FindAll(go => go.tag == tag && go.activeInHierarchy).ToArray();
        }

        internal override void DestroyNow()
        {
            if (m_Destroyed) return;
            foreach (var child in m_Transform.m_Children.ToArray()) child.gameObject.DestroyNow();
            foreach (var c in m_Components.ToArray())
            {
                c.OnDetach();
                c.m_Destroyed = true;
            }
            m_Transform.SetParentRaw(null, false);
            s_All.Remove(this);
            m_Destroyed = true;
        }
    }
}
