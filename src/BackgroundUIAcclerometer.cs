/*
 * Moves a background widget with device tilt to give a parallax effect. The widget is enlarged
 * past its base size by a margin scaled by multiplier. Each frame, the change in low-pass filtered
 * acceleration is added to a clamped ratio, which is eased into an offset no larger than the
 * smaller margin, again scaled by multiplier. Start sizes the widget to the screen at full
 * strength unless AutoSetToScreen was cleared, which any SetBaseSize call does.
 */
using UnityEngine;

[RequireComponent(typeof(UIWidget))]
public class BackgroundUIAcclerometer : MonoBehaviour
{
    private UIWidget widget;
    private float multiplier;
    private Vector2 baseImageSize;
    private Vector2 boundSize;
    private Vector2 accelRatio;
    private Vector3 avgAccelInput;
    private float accelSensitivity = 4f;

    public bool AutoSetToScreen = true;

    private void Awake()
    {
        widget = base.GetComponent<UIWidget>();
    }

    private void Start()
    {
        if (AutoSetToScreen)
        {
            multiplier = 1f;
            SetToScreenSize(0.03f);
        }
    }

    private void Update()
    {
        UpdatePosition();
    }

    public void SetToScreenSize(float boundScale = 0.03f)
    {
        widget.pivot = UIWidget.Pivot.Center;
        widget.SetAnchor(base.transform.root.gameObject);
        widget.UpdateAnchors();
        widget.topAnchor.target = null;
        widget.bottomAnchor.target = null;
        widget.leftAnchor.target = null;
        widget.rightAnchor.target = null;
        SetBaseSize(widget.width, widget.height, boundScale);
    }

    public void SetBaseSize(int width, int height, float boundScale = 0.03f)
    {
        AutoSetToScreen = false;
        baseImageSize = new Vector2(width, height);
        // Margin per side. With a 1000 by 600 root and boundScale 0.03 it is 30 by 18, so at
        // multiplier 1 a 1000 by 600 base grows to 1060 by 636.
        boundSize = new Vector2(RootUI.Instance.Width, RootUI.Instance.Height) * boundScale;
        SetMultiplier(multiplier);
    }

    public void ResetInput()
    {
        accelRatio.Set(0f, 0f);
        UpdateAcceleration(false);
    }

    public void SetMultiplier(float percent)
    {
        percent = Mathf.Clamp(percent, 0f, 1f);
        multiplier = percent;
        widget.width = Mathf.CeilToInt(baseImageSize.x + boundSize.x * 2f * percent);
        widget.height = Mathf.CeilToInt(baseImageSize.y + boundSize.y * 2f * percent);
        // At zero strength the ratio is zeroed and the filter is snapped to the current reading,
        // so leftover tilt does not jump the image when strength returns.
        if (percent <= 0f)
        {
            ResetInput();
        }
        UpdatePosition();
    }

    private void UpdatePosition()
    {
        Vector3 localPosition = widget.transform.localPosition;
        Vector3 accelChange = UpdateAcceleration(true) * accelSensitivity;
        accelRatio.x = Mathf.Clamp(accelRatio.x + accelChange.x, -1f, 1f);
        // Tilt along the z axis drives the vertical offset, with its sign flipped.
        accelRatio.y = Mathf.Clamp(accelRatio.y - accelChange.z, -1f, 1f);
        float bound = Mathf.Min(boundSize.x, boundSize.y);
        
        // A ratio from -1 to 1 maps to 0..1, eased from +bound to -bound. Example: ratio 0 gives
        // offset 0.
        localPosition.x = EaseInOut(bound, -bound, accelRatio.x * 0.5f + 0.5f) * multiplier;
        localPosition.y = EaseInOut(bound, -bound, accelRatio.y * 0.5f + 0.5f) * multiplier;
        widget.transform.localPosition = localPosition;
    }

    private Vector3 UpdateAcceleration(bool lerp)
    {
        Vector3 acceleration = Input.acceleration;
        Vector3 smoothed;
        if (lerp)
        {
            // Moves the average toward the raw reading by deltaTime times 2 each frame. The
            // returned change shrinks to zero while the device is held still, so the ratio keeps
            // its accumulated value.
            smoothed = Vector3.Lerp(avgAccelInput, acceleration, Time.deltaTime * 2f);
        }
        else
        {
            smoothed = acceleration;
        }
        Vector3 result = smoothed - avgAccelInput;
        avgAccelInput = smoothed;
        return result;
    }

    /// <summary>
    /// Cosine ease from start (value 0) to end (value 1). For example, start 18, end -18 and value
    /// 0.75 give 18 * (cos(0.75π) - 1) + 18, about -12.7.
    /// </summary>
    public static float EaseInOut(float start, float end, float value)
    {
        end -= start;
        return -end * 0.5f * (Mathf.Cos(3.14159274f * value) - 1f) + start;
    }
}
