// Stand-in for UnityEngine.Object (Unity engine): the base of every engine object. `==` null is true for a
// destroyed object, as in Unity; Destroy takes effect at the end of the frame (EngineLoop), Instantiate copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextInstanceID;
        readonly int m_InstanceID = ++s_NextInstanceID;
        string m_Name = "";
        internal bool m_Destroyed;
        internal bool m_DontDestroyOnLoad;

        public virtual string name { get { return m_Name; } set { m_Name = value; } }
        public HideFlags hideFlags { get; set; }

        public int GetInstanceID() { return m_InstanceID; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }

        // Only a comparison with null looks at destruction; two objects compare by identity.
        public static bool operator ==(Object x, Object y)
        {
            if (ReferenceEquals(y, null)) return IsNull(x);
            if (ReferenceEquals(x, null)) return IsNull(y);
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }
        public static implicit operator bool(Object exists) { return !IsNull(exists); }

        public override bool Equals(object other)
        {
            if (other == null) return IsNull(this);
            return other is Object && this == (Object)other;
        }

        public override int GetHashCode() { return m_InstanceID; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        // A copy of an asset (not a game object or component); assets holding collections copy them.
        internal virtual Object CloneAsset() { return (Object)MemberwiseClone(); }

        // Engine side of destruction: components and game objects override it to run OnDisable/OnDestroy.
        internal virtual void DestroyNow() { m_Destroyed = true; }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            EngineLoop.QueueDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (!IsNull(obj)) obj.DestroyNow();
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            // A component or child object marks its hierarchy's root as kept. Unity only keeps
            // root objects and warns when given a non-root one.
            if (go != null) go.transform.root.gameObject.m_DontDestroyOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type)
        {
            var all = FindObjectsOfType(type);
            return all.Length > 0 ? all[0] : null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object { return Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o); }

        public static Object[] FindObjectsOfType(Type type) { return FindObjects(type, false); }

        internal static Object[] FindObjects(Type type, bool includeInactive)
        {
            var found = new List<Object>();
            foreach (var go in GameObject.s_All)
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (var c in go.m_Components)
                    if (type.IsInstanceOfType(c)) found.Add(c);
            }
            return found.ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }

        public static Object Instantiate(Object original) { return Clone(original, null, false, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, null, true, position, rotation); }

        static Object Clone(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var sourceGo = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceGo == null)
            {
                var copy = original.CloneAsset();
                copy.m_Name = original.name + "(Clone)";
                typeof(Object).GetField("m_InstanceID", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(copy, ++s_NextInstanceID);
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            var root = CopyTree(sourceGo, map);
            root.name = sourceGo.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Value is Component && !(pair.Value is Transform))
                    CopyFields((Component)pair.Key, (Component)pair.Value, map);
            var t = root.transform;
            if (parent != null) t.SetParentRaw(parent, worldStays);
            if (position.HasValue) t.position = position.Value;
            if (rotation.HasValue) t.rotation = rotation.Value;
            GameObject.s_All.Add(root);
            root.ActivateTree();
            return map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, false);
            go.SetActiveRaw(source.activeSelf);
            go.layer = source.layer;
            go.tag = source.tag;
            map[source] = go;
            foreach (var c in source.m_Components)
            {
                if (c is Transform)
                {
                    var st = (Transform)c;
                    go.transform.localPosition = st.localPosition;
                    go.transform.localRotation = st.localRotation;
                    go.transform.localScale = st.localScale;
                    map[c] = go.transform;
                    continue;
                }
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.m_GameObject = go;
                go.m_Components.Add(copy);
                map[c] = copy;
                if (c is Behaviour) ((Behaviour)copy).m_Enabled = ((Behaviour)c).m_Enabled;
            }
            foreach (Transform child in source.transform)
            {
                var childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.SetParentRaw(go.transform, false);
                GameObject.s_All.Add(childCopy);
            }
            return go;
        }

        // Copies the fields Unity would serialize (every field of the engine stand-ins), pointing references
        // into the copied hierarchy at their copies.
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            bool stubType;
            for (var type = from.GetType(); type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
            {
                stubType = type.Assembly == typeof(Object).Assembly;
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized) continue;
                    if (!stubType && !f.IsPublic && f.GetCustomAttributes(typeof(SerializeField), false).Length == 0) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
            }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            Object mapped;
            var o = value as Object;
            if (!ReferenceEquals(o, null)) return map.TryGetValue(o, out mapped) ? mapped : value;
            var array = value as Array;
            if (array != null)
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(CopyValue(copy.GetValue(i), map), i);
                return copy;
            }
            var list = value as IList;
            if (list != null && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            // Any other reference value, such as an instance of a nested class or a dictionary, is
            // shared with the original rather than copied. Unity deep-copies nested serializable
            // classes and does not copy fields of unserializable types at all.
            return value;
        }
    }

    [Flags]
    public enum HideFlags
    {
        None = 0,
        HideInHierarchy = 1,
        DontSave = 52,
        HideAndDontSave = 61
    }
}
