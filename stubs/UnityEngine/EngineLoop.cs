// Stand-in for the Unity engine's player loop: the host program or a test calls EngineLoop.Frame() (or
// Run/RunUntil) to run one frame: Start once, FixedUpdate at Time.fixedDeltaTime, Update,
// coroutines, LateUpdate, end-of-frame coroutines, then pending Destroy calls; Time advances each frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        // The frame length Frame() uses when given none.
        public static float FrameTime = 1f / 30f;

        static readonly List<Behaviour> s_Behaviours = new List<Behaviour>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> s_Destroys = new List<KeyValuePair<Object, float>>();
        static readonly List<string> s_Levels = new List<string>();
        static string s_PendingLevel;
        static readonly Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();

        // Raised after Application.LoadLevel has cleared the old scene, with the level's name.
        public static event Action<string> SceneLoaded;

        public static void Frame() { Frame(FrameTime); }

        public static void Frame(float deltaTime)
        {
            Time.BeginFrame(deltaTime);
            foreach (var b in s_Behaviours.ToArray())
            {
                if (b.m_Started || !b.isActiveAndEnabled) continue;
                b.m_Started = true;
                var routine = CallMessage(b, "Start") as IEnumerator;
                if (routine != null && b is MonoBehaviour) ((MonoBehaviour)b).StartCoroutine(routine);
            }
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time)
            {
                Time.BeginFixedStep();
                // Each fixed step runs only FixedUpdate here; Unity also steps the physics
                // simulation and sends collision and trigger messages, which this stub does not
                // do.
                Broadcast("FixedUpdate");
                Time.EndFixedStep();
            }
            Broadcast("Update");
            ResumeCoroutines(false);
            Broadcast("LateUpdate");
            // With no rendering step, end-of-frame coroutines resume straight after LateUpdate; in
            // Unity they resume after the frame has been rendered.
            ResumeCoroutines(true);
            RunDestroys();
            if (s_PendingLevel != null) LoadLevel();
        }

        public static void Run(int frames)
        {
            for (int i = 0; i < frames; i++) Frame();
        }

        // Runs frames until done() is true; false if maxFrames ran first.
        public static bool RunUntil(Func<bool> done, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (done()) return true;
                Frame();
            }
            return done();
        }

        // The player closing the app: every active script gets OnApplicationQuit, as Unity sends it.
        public static void Quit()
        {
            // Only the message is sent; Unity goes on to disable and destroy the remaining
            // objects, so OnDisable and OnDestroy also run there.
            Broadcast("OnApplicationQuit");
        }

        static void Broadcast(string message)
        {
            foreach (var b in s_Behaviours.ToArray())
                if (b.m_Started && b.isActiveAndEnabled) CallMessage(b, message);
        }

        internal static void Register(Behaviour b) { s_Behaviours.Add(b); }

        internal static void Unregister(Behaviour b)
        {
            s_Behaviours.Remove(b);
            StopCoroutines(b as MonoBehaviour);
        }

        static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            var key = type.FullName + ":" + name + ":" + parameters;
            MethodInfo found;
            if (s_Methods.TryGetValue(key, out found)) return found;
            for (var t = type; t != null && found == null; t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == parameters) { found = m; break; }
            s_Methods[key] = found;
            return found;
        }

        static object Invoke(MethodInfo method, object target, object[] args)
        {
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        // Awake, Start, Update, ...: a parameterless method of that name, if the script has one.
        internal static object CallMessage(Object target, string message)
        {
            var method = FindMethod(target.GetType(), message, 0);
            return method == null ? null : Invoke(method, target, null);
        }

        internal static bool TryCallMethod(Component target, string name, object value)
        {
            var method = FindMethod(target.GetType(), name, 1);
            if (method != null) { Invoke(method, target, new[] { value }); return true; }
            method = FindMethod(target.GetType(), name, 0);
            if (method != null) { Invoke(method, target, null); return true; }
            return false;
        }

        internal static object CallMethod(Component target, string name, object value)
        {
            var method = value != null ? FindMethod(target.GetType(), name, 1) : FindMethod(target.GetType(), name, 0);
            if (method == null) { Debug.LogError("Method " + name + " not found on " + target.GetType().Name); return null; }
            return Invoke(method, target, value != null ? new[] { value } : null);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            s_Coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            while (true)
            {
                bool more;
                try { more = c.routine.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); more = false; }
                if (c.done) return;
                if (!more) { Finish(c); return; }
                c.frame = Time.frameCount;
                c.endOfFrame = false;
                c.resumeAt = 0f;
                c.waitingFor = null;
                var current = c.routine.Current;
                var nested = current as IEnumerator;
                if (nested != null) current = StartCoroutine(c.owner, nested, null);
                var child = current as Coroutine;
                if (child != null)
                {
                    if (child.done) continue;
                    c.waitingFor = child;
                    child.waiters.Add(c);
                    return;
                }
                var seconds = current as WaitForSeconds;
                if (seconds != null) c.resumeAt = Time.time + seconds.m_Seconds;
                c.endOfFrame = current is WaitForEndOfFrame;
                return;
            }
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            s_Coroutines.Remove(c);
            foreach (var waiter in c.waiters)
                if (!waiter.done) Step(waiter);
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (var c in s_Coroutines.ToArray())
            {
                if (c.done || c.waitingFor != null || c.endOfFrame != endOfFrame) continue;
                if (!endOfFrame && (c.frame >= Time.frameCount || Time.time < c.resumeAt)) continue;
                Step(c);
            }
        }

        internal static void StopCoroutine(MonoBehaviour owner, Coroutine routine)
        {
            if (routine != null && routine.owner == owner) Stop(routine);
        }

        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var c in s_Coroutines.ToArray()) if (c.owner == owner && c.routine == routine) Stop(c);
        }

        internal static void StopCoroutine(MonoBehaviour owner, string methodName)
        {
            foreach (var c in s_Coroutines.ToArray()) if (c.owner == owner && c.methodName == methodName) Stop(c);
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            if (ReferenceEquals(owner, null)) return;
            foreach (var c in s_Coroutines.ToArray()) if (ReferenceEquals(c.owner, owner)) Stop(c);
        }

        static void Stop(Coroutine c)
        {
            c.done = true;
            s_Coroutines.Remove(c);
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            s_Destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        static void RunDestroys()
        {
            foreach (var pair in s_Destroys.ToArray())
            {
                if (pair.Value > Time.time) continue;
                s_Destroys.Remove(pair);
                Object.DestroyImmediate(pair.Key);
            }
        }

        internal static void QueueLevel(string name) { s_PendingLevel = name; }

        static void LoadLevel()
        {
            var name = s_PendingLevel;
            s_PendingLevel = null;
            // No content is loaded for the new level: only the old root objects are removed and
            // kept objects stay, unlike Unity, which builds the level's saved objects.
            foreach (var go in GameObject.s_All.ToArray())
                if (go.transform.parent == null && !go.m_DontDestroyOnLoad) Object.DestroyImmediate(go);
            if (!s_Levels.Contains(name)) s_Levels.Add(name);
            // The index is the position of the name's first load here, for example the first level
            // loaded gets 0 and the next new name gets 1; in Unity, loadedLevel is the scene's
            // index in the build settings.
            Application.loadedLevel = s_Levels.IndexOf(name);
            Application.loadedLevelName = name;
            SceneLoaded?.Invoke(name);
            foreach (var b in s_Behaviours.ToArray())
            {
                var method = b.isActiveAndEnabled ? FindMethod(b.GetType(), "OnLevelWasLoaded", 1) : null;
                if (method != null) Invoke(method, b, new object[] { Application.loadedLevel });
            }
        }

        // Destroys every game object and clears the loop and the clock (between tests).
        public static void Reset()
        {
            foreach (var go in GameObject.s_All.ToArray()) Object.DestroyImmediate(go);
            s_Behaviours.Clear();
            s_Coroutines.Clear();
            s_Destroys.Clear();
            s_PendingLevel = null;
            Time.Reset();
        }
    }
}
