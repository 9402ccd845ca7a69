// Stand-ins for NGUI's tweens (NGUI UI library): TweenAlpha, TweenColor, TweenPosition, TweenScale,
// TweenWidth, TweenHeight, TweenRotationQuat and TweenFOV. Each moves one value of its object from
// 'from' to 'to' as UITweener's factor runs.
using UnityEngine;

/// <summary>
/// The tweens read and write their property through a component they look up once and keep; the
/// alpha tween works only through a UIRect, unlike NGUI's TweenAlpha, which also fades a
/// SpriteRenderer or a material.
/// </summary>
public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    UIRect mRect;

    public float value
    {
        get { if (mRect == null) mRect = GetComponent<UIRect>(); return mRect != null ? mRect.alpha : 1f; }
        set { if (mRect == null) mRect = GetComponent<UIRect>(); if (mRect != null) mRect.alpha = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished) { value = Mathf.Lerp(from, to, factor); }

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        var comp = Begin<TweenAlpha>(go, duration);
        comp.from = comp.value;
        comp.to = alpha;
        return Finish(comp);
    }
}

/// <summary>
/// Only a UIWidget's colour is tweened here, unlike NGUI, whose TweenColor also drives a light, a
/// SpriteRenderer or a material.
/// </summary>
public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;

    UIWidget mWidget;

    public Color value
    {
        get { if (mWidget == null) mWidget = GetComponent<UIWidget>(); return mWidget != null ? mWidget.color : Color.white; }
        set { if (mWidget == null) mWidget = GetComponent<UIWidget>(); if (mWidget != null) mWidget.color = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished) { value = Color.Lerp(from, to, factor); }

    public static TweenColor Begin(GameObject go, float duration, Color color)
    {
        var comp = Begin<TweenColor>(go, duration);
        comp.from = comp.value;
        comp.to = color;
        return Finish(comp);
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;
    public bool worldSpace;

    public Vector3 value
    {
        get { return worldSpace ? transform.position : transform.localPosition; }
        set { if (worldSpace) transform.position = value; else transform.localPosition = value; }
    }

    /// <summary>
    /// Vector3.Lerp clamps the factor to 0..1, so a curve that overshoots stops at from or to; NGUI
    /// blends from*(1-factor)+to*factor unclamped.
    /// </summary>
    protected override void OnUpdate(float factor, bool isFinished) { value = Vector3.Lerp(from, to, factor); }

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos) { return Begin(go, duration, pos, false); }

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos, bool worldSpace)
    {
        var comp = Begin<TweenPosition>(go, duration);
        comp.worldSpace = worldSpace;
        comp.from = comp.value;
        comp.to = pos;
        return Finish(comp);
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    public Vector3 value { get { return transform.localScale; } set { transform.localScale = value; } }

    /// <summary>
    /// Clamped here as in TweenPosition, unlike NGUI's unclamped blend.
    /// </summary>
    protected override void OnUpdate(float factor, bool isFinished) { value = Vector3.Lerp(from, to, factor); }

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        var comp = Begin<TweenScale>(go, duration);
        comp.from = comp.value;
        comp.to = scale;
        return Finish(comp);
    }
}

public class TweenWidth : UITweener
{
    public int from = 100;
    public int to = 100;

    UIWidget mWidget;

    public int value
    {
        get { if (mWidget == null) mWidget = GetComponent<UIWidget>(); return mWidget != null ? mWidget.width : 0; }
        set { if (mWidget == null) mWidget = GetComponent<UIWidget>(); if (mWidget != null) mWidget.width = value; }
    }

    /// <summary>
    /// Mathf.Lerp clamps the factor, so overshooting curves stop at the ends, unlike NGUI's
    /// unclamped blend.
    /// </summary>
    protected override void OnUpdate(float factor, bool isFinished) { value = Mathf.RoundToInt(Mathf.Lerp(from, to, factor)); }

    public static TweenWidth Begin(UIWidget widget, float duration, int width)
    {
        var comp = Begin<TweenWidth>(widget.gameObject, duration);
        comp.from = widget.width;
        comp.to = width;
        return Finish(comp);
    }
}

public class TweenHeight : UITweener
{
    public int from = 100;
    public int to = 100;

    UIWidget mWidget;

    public int value
    {
        get { if (mWidget == null) mWidget = GetComponent<UIWidget>(); return mWidget != null ? mWidget.height : 0; }
        set { if (mWidget == null) mWidget = GetComponent<UIWidget>(); if (mWidget != null) mWidget.height = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished) { value = Mathf.RoundToInt(Mathf.Lerp(from, to, factor)); }

    public static TweenHeight Begin(UIWidget widget, float duration, int height)
    {
        var comp = Begin<TweenHeight>(widget.gameObject, duration);
        comp.from = widget.height;
        comp.to = height;
        return Finish(comp);
    }
}

public class TweenRotationQuat : UITweener
{
    public Quaternion from = Quaternion.identity;
    public Quaternion to = Quaternion.identity;

    public Quaternion value { get { return transform.localRotation; } set { transform.localRotation = value; } }

    protected override void OnUpdate(float factor, bool isFinished) { value = Quaternion.Slerp(from, to, factor); }

    public static TweenRotationQuat Begin(GameObject go, float duration, Quaternion rot)
    {
        var comp = Begin<TweenRotationQuat>(go, duration);
        comp.from = comp.value;
        comp.to = rot;
        return Finish(comp);
    }
}

public class TweenFOV : UITweener
{
    public float from = 45f;
    public float to = 45f;

    Camera mCam;

    public float value
    {
        get { if (mCam == null) mCam = GetComponent<Camera>(); return mCam != null ? mCam.fieldOfView : 0f; }
        set { if (mCam == null) mCam = GetComponent<Camera>(); if (mCam != null) mCam.fieldOfView = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished) { value = Mathf.Lerp(from, to, factor); }

    public static TweenFOV Begin(GameObject go, float duration, float to)
    {
        var comp = Begin<TweenFOV>(go, duration);
        comp.from = comp.value;
        comp.to = to;
        return Finish(comp);
    }
}
