// Stand-in for Unity's animation types (Unity engine): Animator, Animation, clips and state machine
// behaviours hold their parameters and states and animate nothing.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }

    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
    }

    public enum AnimatorControllerParameterType
    {
        Float = 1,
        Int = 3,
        Bool = 4,
        Trigger = 9
    }

    public class AnimatorControllerParameter
    {
        public string name { get; set; }
        public int nameHash { get { return Animator.StringToHash(name); } }
        public AnimatorControllerParameterType type { get; set; }
        public float defaultFloat { get; set; }
        public int defaultInt { get; set; }
        public bool defaultBool { get; set; }
    }

    public enum AnimatorCullingMode
    {
        AlwaysAnimate
    }

    public struct AnimatorStateInfo
    {
        internal int m_Hash;
        internal float m_NormalizedTime;

        public int shortNameHash { get { return m_Hash; } }
        public float normalizedTime { get { return m_NormalizedTime; } }
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; internal set; }
        public float weight { get; internal set; }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<int, AnimatorControllerParameter> m_Parameters = new Dictionary<int, AnimatorControllerParameter>();
        readonly Dictionary<int, float> m_LayerWeights = new Dictionary<int, float>();
        readonly Dictionary<int, AnimatorStateInfo> m_States = new Dictionary<int, AnimatorStateInfo>();

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;
        public bool logWarnings { get; set; } = true;
        public bool fireEvents { get; set; } = true;
        public bool hasTransformHierarchy { get { return true; } }
        public AnimatorCullingMode cullingMode { get; set; }
        public bool isInitialized { get { return runtimeAnimatorController != null; } }
        /// <summary>
        /// Always 1 here, whatever the controller holds; Unity reports the controller's number of
        /// layers.
        /// </summary>
        public int layerCount { get { return 1; } }
        public int parameterCount { get { return m_Parameters.Count; } }

        public AnimatorControllerParameter[] parameters
        {
            get { var list = new List<AnimatorControllerParameter>(m_Parameters.Values); return list.ToArray(); }
        }

        // A stable hash of a state or parameter name (CRC-32, as Unity's).
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFF;
            foreach (var b in System.Text.Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            return (int)~crc;
        }

        /// <summary>
        /// A parameter the controller never declared is created here with the given type, and an
        /// id-only setter stores it with a null name; Unity warns and ignores such a call.
        /// </summary>
        AnimatorControllerParameter Parameter(int id, AnimatorControllerParameterType type, string name)
        {
            AnimatorControllerParameter p;
            if (!m_Parameters.TryGetValue(id, out p)) m_Parameters[id] = p = new AnimatorControllerParameter { name = name, type = type };
            return p;
        }

        public void SetBool(string name, bool value) { Parameter(StringToHash(name), AnimatorControllerParameterType.Bool, name).defaultBool = value; }
        public void SetBool(int id, bool value) { Parameter(id, AnimatorControllerParameterType.Bool, null).defaultBool = value; }
        public bool GetBool(int id) { AnimatorControllerParameter p; return m_Parameters.TryGetValue(id, out p) && p.defaultBool; }
        public void SetFloat(string name, float value) { Parameter(StringToHash(name), AnimatorControllerParameterType.Float, name).defaultFloat = value; }
        public void SetFloat(int id, float value) { Parameter(id, AnimatorControllerParameterType.Float, null).defaultFloat = value; }
        public float GetFloat(int id) { AnimatorControllerParameter p; return m_Parameters.TryGetValue(id, out p) ? p.defaultFloat : 0f; }
        public void SetInteger(string name, int value) { Parameter(StringToHash(name), AnimatorControllerParameterType.Int, name).defaultInt = value; }
        public void SetInteger(int id, int value) { Parameter(id, AnimatorControllerParameterType.Int, null).defaultInt = value; }
        public int GetInteger(string name) { return GetInteger(StringToHash(name)); }
        public int GetInteger(int id) { AnimatorControllerParameter p; return m_Parameters.TryGetValue(id, out p) ? p.defaultInt : 0; }
        public void SetTrigger(string name) { Parameter(StringToHash(name), AnimatorControllerParameterType.Trigger, name).defaultBool = true; }

        public void SetLayerWeight(int layerIndex, float weight) { m_LayerWeights[layerIndex] = weight; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            AnimatorStateInfo info;
            return m_States.TryGetValue(layerIndex, out info) ? info : new AnimatorStateInfo();
        }

        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
        /// <summary>
        /// The stub gives no clips and never reports a transition; Unity reports the running
        /// state's clips and blends.
        /// </summary>
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) { return new AnimatorClipInfo[0]; }
        public bool IsInTransition(int layerIndex) { return false; }

        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            if (float.IsNegativeInfinity(normalizedTime)) normalizedTime = 0f;
            // The state changes at once here, and layer -1 becomes layer 0; in Unity the new state
            // shows only after the next update, and -1 plays the first state of that name on any
            // layer.
            m_States[Math.Max(layer, 0)] = new AnimatorStateInfo { m_Hash = stateNameHash, m_NormalizedTime = normalizedTime };
        }

        public void Rebind()
        {
            m_Parameters.Clear();
            m_States.Clear();
        }

        /// <summary>
        /// Moves nothing on, so normalizedTime stays where Play put it; Unity advances the animator
        /// by deltaTime.
        /// </summary>
        public void Update(float deltaTime) { }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateMachineEnter(Animator animator, int stateMachinePathHash) { }
        public virtual void OnStateMachineExit(Animator animator, int stateMachinePathHash) { }
    }

    public enum WrapMode
    {
        Once = 1,
        Loop = 2,
        ClampForever = 8
    }

    public sealed class AnimationClip : Object
    {
        readonly List<AnimationEvent> m_Events = new List<AnimationEvent>();

        public float length { get; set; }
        public AnimationEvent[] events { get { return m_Events.ToArray(); } set { m_Events.Clear(); m_Events.AddRange(value); } }
    }

    public sealed class AnimationEvent
    {
        public string stringParameter { get; set; }
    }

    public sealed class AnimationState
    {
        public string name { get; set; }
        public AnimationClip clip { get; set; }
        public float time { get; set; }
        public float normalizedTime { get; set; }
        public float speed { get; set; } = 1f;
        public float normalizedSpeed { get; set; } = 1f;
        public float length { get { return clip != null ? clip.length : 0f; } }
        public WrapMode wrapMode { get; set; }
        public bool enabled { get; set; }
        public float weight { get; set; }
    }

    // Legacy animation: plays nothing, so nothing is ever playing.
    public sealed class Animation : Behaviour, IEnumerable
    {
        readonly List<AnimationState> m_States = new List<AnimationState>();

        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; } = true;
        public AnimationCullingType cullingType { get; set; }
        public bool isPlaying { get { return false; } }

        public AnimationState this[string name]
        {
            get
            {
                // An unknown name adds an empty state here; Unity's indexer gives null.
                var state = m_States.Find(s => s.name == name);
                if (state == null) m_States.Add(state = new AnimationState { name = name });
                return state;
            }
        }

        public AnimationClip GetClip(string name) { return m_States.Find(s => s.name == name)?.clip; }
        public bool IsPlaying(string name) { return false; }
        /// <summary>
        /// Both Play overloads report success even with no clip; Unity returns false when the
        /// animation cannot play.
        /// </summary>
        public bool Play() { return true; }
        public bool Play(string animation) { return true; }
        public AnimationState PlayQueued(string animation) { return this[animation]; }
        public void CrossFade(string animation, float fadeLength) { }
        public void Stop() { }
        public void Rewind() { }
        public void Sample() { }
        public IEnumerator GetEnumerator() { return m_States.ToArray().GetEnumerator(); }
    }

    public enum AnimationCullingType
    {
        AlwaysAnimate
    }
}
