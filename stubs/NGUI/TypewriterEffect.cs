// Stand-in for NGUI's TypewriterEffect (NGUI UI library): types FullText into the label on the same
// object, charsPerSecond characters a second, pausing after periods, driven by Update; onFinished runs
// when the whole text is shown.
using System.Collections.Generic;
using UnityEngine;

public class TypewriterEffect : MonoBehaviour
{
    public int charsPerSecond = 20;
    public float fadeInTime;
    public float delayOnPeriod;
    public bool keepFullDimensions;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    string mFullText = "";
    int mOffset;
    float mNextChar;
    bool mActive;
    UILabel mLabel;

    public bool isActive { get { return mActive; } }

    // Setting the text starts typing it from the first character.
    public string FullText
    {
        get { return mFullText; }
        set
        {
            mFullText = value ?? "";
            mOffset = 0;
            mNextChar = Time.time;
            mActive = true;
        }
    }

    void Update()
    {
        if (!mActive) return;
        while (mOffset < mFullText.Length && mNextChar <= Time.time)
        {
            char c = mFullText[mOffset++];
            float delay = 1f / Mathf.Max(1, charsPerSecond);
            if (c == '.' && delayOnPeriod > delay) delay = delayOnPeriod;
            mNextChar += delay;
        }
        Show(mFullText.Substring(0, mOffset));
        if (mOffset >= mFullText.Length) Finish();
    }

    // Shows the whole text at once and runs onFinished.
    public void Finish()
    {
        if (!mActive) return;
        mActive = false;
        mOffset = mFullText.Length;
        Show(mFullText);
        EventDelegate.Execute(onFinished);
    }

    void Show(string shown)
    {
        if (mLabel == null) mLabel = GetComponent<UILabel>();
        if (mLabel != null) mLabel.text = shown;
    }
}
