// Stand-in for NGUI's UILabel (NGUI UI library): a text widget. It keeps its text, font, size and
// overflow setting and draws nothing; with no glyph layout, a resizing label's height follows its line
// count, and no point falls on a character.
using UnityEngine;

public class UILabel : UIWidget
{
    public enum Overflow
    {
        ShrinkContent,
        ClampContent,
        ResizeFreely,
        ResizeHeight,
    }

    [SerializeField] string mText = "";
    [SerializeField] int mFontSize = 16;
    [SerializeField] Overflow mOverflow = Overflow.ShrinkContent;
    [SerializeField] bool mEncoding = true;
    [SerializeField] Font mTrueTypeFont;

    // Set on labels whose text is shown as given rather than looked up as a translation key.
    public bool localisationExempt;

    public string text
    {
        get { return mText; }
        set
        {
            mText = value ?? "";
            ProcessText();
        }
    }

    public int fontSize { get { return mFontSize; } set { mFontSize = value; ProcessText(); } }

    public Overflow overflowMethod { get { return mOverflow; } set { mOverflow = value; ProcessText(); } }

    public bool supportEncoding { get { return mEncoding; } set { mEncoding = value; } }

    public Font trueTypeFont { get { return mTrueTypeFont; } set { mTrueTypeFont = value; } }

    // Lays the text out again; a label that resizes takes the height of its lines.
    public void ProcessText()
    {
        if (mOverflow != Overflow.ResizeFreely && mOverflow != Overflow.ResizeHeight) return;
        var printed = mEncoding ? NGUIText.StripSymbols(mText) : mText;
        int lines = printed.Split('\n').Length;
        height = lines * mFontSize;
    }

    // The [url=...] link under the given world position; no glyphs are laid out, so there is none.
    public string GetUrlAtPosition(Vector3 worldPos)
    {
        return null;
    }
}
