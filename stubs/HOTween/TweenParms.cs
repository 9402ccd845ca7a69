// Stand-in for HOTween's TweenParms (Prop, NewProp, Ease, Delay, OnComplete), EaseType and
// Holoville.HOTween.Core.TweenDelegate.
using System.Collections.Generic;
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
    public enum EaseType
    {
        EaseInQuad,
        EaseOutQuad,
        EaseInOutQuad,
        EaseOutCubic,
        EaseOutQuart,
        EaseInOutSine,
        EaseInCirc,
        EaseOutCirc,
        EaseOutBack,
    }

    public class TweenParms
    {
        internal struct PropValue
        {
            public string name;
            public object value;
            public bool relative;
        }

        internal readonly List<PropValue> props = new List<PropValue>();
        internal EaseType easeType = EaseType.EaseOutQuad;
        internal float delay;
        internal TweenDelegate.TweenCallback onComplete;
        internal TweenDelegate.TweenCallbackWParms onCompleteWParms;

        public TweenParms Prop(string propName, object endValue)
        {
            return Prop(propName, endValue, false);
        }

        /// <summary>
        /// Internal here, while HOTween's own Prop taking isRelative is public.
        /// </summary>
        internal TweenParms Prop(string propName, object endValue, bool isRelative)
        {
            props.Add(new PropValue { name = propName, value = endValue, relative = isRelative });
            return this;
        }

        /// <summary>Forgets the properties given so far and tweens this one.</summary>
        public TweenParms NewProp(string propName, object endValue)
        {
            props.Clear();
            return Prop(propName, endValue);
        }

        public TweenParms Ease(EaseType easeType)
        {
            this.easeType = easeType;
            return this;
        }

        public TweenParms Delay(float delay)
        {
            this.delay = delay;
            return this;
        }

        public TweenParms OnComplete(TweenDelegate.TweenCallback function)
        {
            onComplete = function;
            return this;
        }

        public TweenParms OnComplete(TweenDelegate.TweenCallbackWParms function)
        {
            onCompleteWParms = function;
            return this;
        }
    }
}

namespace Holoville.HOTween.Core
{
    public static class TweenDelegate
    {
        public delegate void TweenCallback();

        public delegate void TweenCallbackWParms(TweenEvent p_callbackData);
    }
}
