using Holoville.HOTween;
using UnityEngine;

public class ChangeEmphasisLabel : MonoBehaviour
{
    /// <summary>
    /// The label to do a quick emphasis change to.
    /// </summary>
    public UILabel TargetLabel;

    /// <summary>
    /// The highlight color to use.
    /// </summary>
    public Color HighlightColor = new Color(1, 0, 0, 1);

    /// <summary>
    /// The amount of time to transition into the emphasized color.
    /// </summary>
    public float EmphasisInTime = 0.5f;

    /// <summary>
    /// The amount of time to hold at the emphasized color.
    /// </summary>
    public float EmphasisHoldTime = 1f;

    /// <summary>
    /// The amount of time to transition out of the emphasized color.
    /// </summary>
    public float EmphasisOutTime = 0.5f;

    /// <summary>
    /// Font size the label grows to during the emphasis; it returns to the size captured in Awake.
    /// </summary>
    public int EmphasisFontSize = 50;

    private int defaultFontSize = 30;

    /// <summary>
    /// A simple property that sets the target label with comma formatting.
    /// These wrapper properties are required as HOTween cannot animation labels.
    /// </summary>
    public float LabelValue
    {
        get { return labelValue; }
        set
        {
            // HOTween writes this property every frame while tweening, so each step reformats the
            // label text.
            labelValue = value;
            if (TargetLabel != null)
            {
                TargetLabel.text = StringUtils.AddCommasToNumber(labelValue);
            }
        }
    }

    private Tweener tweener;
    private Sequence colorSequence;
    private Sequence sizeSequence;
    private Color defaultColor;
    private float labelValue;

    /// <summary>
    /// Defaults are captured once here; colour or size changes made to the label afterwards are not
    /// restored by the out tween.
    /// </summary>
    private void Awake()
    {
        // Store defaults.
        if (TargetLabel != null)
        {
            defaultColor = TargetLabel.color;
            defaultFontSize = TargetLabel.fontSize;
        }
    }

    /// <summary>
    /// Stops the value tween.
    /// </summary>
    private void StopTween()
    {
        if (tweener != null)
        {
            tweener.Kill();
            tweener = null;
        }
    }

    /// <summary>
    /// Sets the value to animated toward.
    /// </summary>
    /// <param name="newValue">New value.</param>
    public void SetValue(float newValue)
    {
        if (TargetLabel != null)
        {
            // Only the value tween is stopped here; colour and size sequences from an earlier call
            // keep running alongside the new ones.
            StopTween();

            TweenParms parms = new TweenParms();

            parms.NewProp("LabelValue", newValue);
            parms.Ease(EaseType.EaseOutQuad);

            // The number reaches its new value over the same time the colour and size take to
            // enter emphasis.
            tweener = HOTween.To(this, EmphasisInTime, parms);

            // Create the color sequence.
            colorSequence = new Sequence();
            colorSequence.Append(HOTween.To(TargetLabel, EmphasisInTime, new TweenParms().Prop("color", HighlightColor).Ease(EaseType.EaseOutBack)));
            // The hold step tweens to the same value it already has, so it only keeps the emphasis
            // for EmphasisHoldTime.
            colorSequence.Append(HOTween.To(TargetLabel, EmphasisHoldTime, new TweenParms().Prop("color", HighlightColor).Ease(EaseType.EaseOutBack)));
            colorSequence.Append(HOTween.To(TargetLabel, EmphasisOutTime, new TweenParms().Prop("color", defaultColor).Ease(EaseType.EaseOutBack)));
            colorSequence.Play();

            // Create the size sequence.
            sizeSequence = new Sequence();
            sizeSequence.Append(HOTween.To(TargetLabel, EmphasisInTime, new TweenParms().Prop("fontSize", EmphasisFontSize).Ease(EaseType.EaseOutBack)));
            sizeSequence.Append(HOTween.To(TargetLabel, EmphasisHoldTime, new TweenParms().Prop("fontSize", EmphasisFontSize).Ease(EaseType.EaseOutBack)));
            sizeSequence.Append(HOTween.To(TargetLabel, EmphasisOutTime, new TweenParms().Prop("fontSize", defaultFontSize).Ease(EaseType.EaseOutBack)));
            sizeSequence.Play();
        }
    }

    /// <summary>
    /// Remember to kill any active tweens when this object is destroyed.
    /// </summary>
    private void OnDestroy()
    {
        // The value tweener is not killed here.
        if (colorSequence != null)
        {
            colorSequence.Kill();
        }

        if (sizeSequence != null)
        {
            sizeSequence.Kill();
        }
    }
}
