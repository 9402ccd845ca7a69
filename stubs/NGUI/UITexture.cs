// Stand-in for NGUI's UITexture (NGUI UI library): a widget showing a whole texture. It keeps the
// texture and material it is given and draws nothing.
using UnityEngine;

public class UITexture : UIBasicSprite
{
    [SerializeField] Texture mTexture;
    [SerializeField] Material mMat;
    [SerializeField] Rect mRect = new Rect(0f, 0f, 1f, 1f);

    public override Texture mainTexture
    {
        get { return mTexture != null ? mTexture : (mMat != null ? mMat.mainTexture : null); }
        set { mTexture = value; }
    }

    public override Material material { get { return mMat; } set { mMat = value; } }

    // Sizes the widget to the texture's pixel size.
    public override void MakePixelPerfect()
    {
        base.MakePixelPerfect();
        var tex = mainTexture;
        if (tex == null || (type != Type.Simple && type != Type.Filled)) return;
        width = tex.width;
        height = tex.height;
    }

    public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
    {
        if (mainTexture == null) return;
        SimpleFill(verts, uvs, cols, mRect, false);
    }
}
