// Stand-in for HOTween (Holoville.HOTween): HOTween.To, Kill and IsTweening. Tweens run on the frame loop
// of the UnityEngine stand-in and draw nothing in between: a tween sets its end values when it finishes.
using System.Collections.Generic;
using UnityEngine;

namespace Holoville.HOTween
{
    public static class HOTween
    {
        static readonly List<ABSTweenComponent> running = new List<ABSTweenComponent>();
        static HOTweenDriver driver;

        public static Tweener To(object target, float duration, TweenParms parms)
        {
            var tweener = new Tweener(target, duration, parms);
            Add(tweener);
            return tweener;
        }

        public static Tweener To(object target, float duration, string propName, object endValue)
        {
            return To(target, duration, new TweenParms().Prop(propName, endValue));
        }

        public static Tweener To(object target, float duration, string propName, object endValue, bool isRelative, EaseType easeType, float delay)
        {
            return To(target, duration, new TweenParms().Prop(propName, endValue, isRelative).Ease(easeType).Delay(delay));
        }

        /// <summary>Kills every tween and sequence.</summary>
        public static void Kill()
        {
            foreach (var t in running.ToArray()) t.Kill();
        }

        /// <summary>Kills the tweens (and the sequences holding tweens) of this target.</summary>
        public static void Kill(object target)
        {
            foreach (var t in running.FindAll(t => t.HasTarget(target))) t.Kill();
        }

        public static bool IsTweening(object target)
        {
            return running.Exists(t => !t.paused && t.HasTarget(target));
        }

        internal static void Add(ABSTweenComponent tween)
        {
            if (!running.Contains(tween)) running.Add(tween);
            if (driver == null)
            {
                var go = new GameObject("HOTween");
                Object.DontDestroyOnLoad(go);
                driver = go.AddComponent<HOTweenDriver>();
            }
        }

        internal static void Remove(ABSTweenComponent tween)
        {
            running.Remove(tween);
        }

        internal static void Update(float deltaTime)
        {
            foreach (var t in running.ToArray())
            {
                if (!t.paused && !t.killed) t.Goto(t.elapsed + deltaTime);
            }
        }
    }

    /// <summary>Advances the tweens once a frame.</summary>
    public class HOTweenDriver : MonoBehaviour
    {
        void Update()
        {
            HOTween.Update(Time.deltaTime);
        }
    }
}
