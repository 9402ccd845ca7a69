// Stand-in for HOTween's Tweener, Sequence and their common base: played by the HOTween stand-in's frame
// driver; a tweener writes its end values (by member name, through reflection) when its time is up.
using System;
using System.Collections.Generic;
using System.Reflection;
using Holoville.HOTween.Core;
using UnityEngine;

namespace Holoville.HOTween
{
    public abstract class ABSTweenComponent
    {
        internal float elapsed;
        internal bool paused;
        internal bool killed;
        internal bool complete;

        internal abstract float Length { get; }

        internal abstract bool HasTarget(object target);

        /// <summary>Moves to this time from the start; finishes once it reaches the length.</summary>
        internal abstract void Goto(float time);

        public void Play()
        {
            paused = false;
            if (!killed && !complete) HOTween.Add(this);
        }

        public void Kill()
        {
            killed = true;
            HOTween.Remove(this);
        }
    }

    public class Tweener : ABSTweenComponent
    {
        readonly object target;
        readonly float duration;
        readonly TweenParms parms;

        internal Tweener(object target, float duration, TweenParms parms)
        {
            this.target = target;
            this.duration = duration;
            this.parms = parms;
        }

        internal override float Length { get { return parms.delay + duration; } }

        TweenDelegate.TweenCallback onCompleteApplied;

        /// <summary>A tween here runs once, so its one step completes when it completes.</summary>
        public void ApplyCallback(CallbackType callbackType, TweenDelegate.TweenCallback callback)
        {
            // The callbackType argument is not read, so any callback added here runs once at the
            // end, after the parms' OnComplete, whereas HOTween fires OnStepComplete at each loop
            // step.
            onCompleteApplied += callback;
        }

        internal override bool HasTarget(object other)
        {
            return Equals(target, other);
        }

        internal override void Goto(float time)
        {
            elapsed = time;
            if (killed || complete || time < Length) return;
            complete = true;
            HOTween.Remove(this);
            foreach (var prop in parms.props) SetEndValue(prop);
            if (parms.onComplete != null) parms.onComplete();
            if (onCompleteApplied != null) onCompleteApplied();
            // The TweenEvent passed here is empty, unlike HOTween's, which carries the tween and
            // the parameters given with the callback.
            if (parms.onCompleteWParms != null) parms.onCompleteWParms(new TweenEvent());
        }

        void SetEndValue(TweenParms.PropValue prop)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            PropertyInfo property = null;
            FieldInfo field = null;
            for (var type = target.GetType(); type != null && property == null && field == null; type = type.BaseType)
            {
                property = type.GetProperty(prop.name, flags);
                field = property == null ? type.GetField(prop.name, flags) : null;
            }
            if (property == null && field == null)
            {
                Debug.LogWarning("HOTween: " + target.GetType().Name + " has no member " + prop.name);
                return;
            }
            Type memberType = property != null ? property.PropertyType : field.FieldType;
            object value = Convert(prop.value, memberType);
            if (prop.relative)
            {
                object current = property != null ? property.GetValue(target, null) : field.GetValue(target);
                value = Add(current, value, memberType);
            }
            if (property != null) property.SetValue(target, value, null);
            else field.SetValue(target, value);
        }

        static object Convert(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value)) return value;
            return System.Convert.ChangeType(value, type);
        }

        static object Add(object a, object b, Type type)
        {
            if (type.IsPrimitive) return System.Convert.ChangeType(System.Convert.ToDouble(a) + System.Convert.ToDouble(b), type);
            MethodInfo op = type.GetMethod("op_Addition", new[] { type, type });
            return op.Invoke(null, new[] { a, b });
        }
    }

    public class Sequence : ABSTweenComponent
    {
        readonly List<KeyValuePair<float, ABSTweenComponent>> items = new List<KeyValuePair<float, ABSTweenComponent>>();
        float length;

        public Sequence()
        {
            paused = true;
        }

        internal override float Length { get { return length; } }

        /// <summary>Adds the tween after everything already in the sequence; the sequence plays it from then on.</summary>
        public void Append(ABSTweenComponent tween)
        {
            HOTween.Remove(tween);
            items.Add(new KeyValuePair<float, ABSTweenComponent>(length, tween));
            length += tween.Length;
        }

        internal override bool HasTarget(object target)
        {
            return items.Exists(i => i.Value.HasTarget(target));
        }

        internal override void Goto(float time)
        {
            elapsed = time;
            foreach (var item in items)
            {
                if (killed) return;
                if (time >= item.Key && !item.Value.killed) item.Value.Goto(time - item.Key);
            }
            if (!killed && time >= length)
            {
                complete = true;
                HOTween.Remove(this);
            }
        }
    }

    /// <summary>What an OnComplete callback with a parameter receives.</summary>
    public class TweenEvent
    {
    }
}
