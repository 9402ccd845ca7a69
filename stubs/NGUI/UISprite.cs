// Stand-in for NGUI's UISprite (NGUI UI library): a widget showing a named sprite of an atlas. It keeps
// the atlas and sprite name; its fill computes the quad and the sprite's texture coordinates.
using UnityEngine;

public class UISprite : UIBasicSprite
{
    [SerializeField] UIAtlas mAtlas;
    [SerializeField] string mSpriteName;

    [System.NonSerialized] protected UISpriteData mSprite;

    public UIAtlas atlas
    {
        get { return mAtlas; }
        set
        {
            if (mAtlas == value) return;
            mAtlas = value;
            mSprite = null;
        }
    }

    public string spriteName
    {
        get { return mSpriteName; }
        set
        {
            if (mSpriteName == value) return;
            mSpriteName = value;
            mSprite = null;
        }
    }

    public override Material material { get { return mAtlas != null ? mAtlas.spriteMaterial : null; } }

    public override Texture mainTexture { get { return mAtlas != null ? mAtlas.texture : null; } }

    public override float pixelSize { get { return mAtlas != null ? mAtlas.pixelSize : 1f; } }

    public override Vector4 border
    {
        get
        {
            var sp = GetAtlasSprite();
            return sp == null ? Vector4.zero : new Vector4(sp.borderLeft, sp.borderBottom, sp.borderRight, sp.borderTop);
        }
    }

    public UISpriteData GetAtlasSprite()
    {
        if (mSprite == null && mAtlas != null && !string.IsNullOrEmpty(mSpriteName))
            mSprite = mAtlas.GetSprite(mSpriteName);
        return mSprite;
    }

    // Sizes the widget to the sprite's pixel size.
    public override void MakePixelPerfect()
    {
        base.MakePixelPerfect();
        var sp = GetAtlasSprite();
        if (sp == null || (type != Type.Simple && type != Type.Filled)) return;
        float size = pixelSize;
        width = Mathf.RoundToInt(sp.width * size);
        height = Mathf.RoundToInt(sp.height * size);
    }

    /// <summary>
    /// Always draws one simple quad whatever the sprite type, unlike NGUI, which also draws sliced,
    /// tiled, filled and advanced sprites.
    /// </summary>
    public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
    {
        var sp = GetAtlasSprite();
        if (sp == null) return;
        var uv = new Rect(sp.x, sp.y, sp.width, sp.height);
        var tex = mainTexture;
        if (tex != null) uv = NGUIMath.ConvertToTexCoords(uv, tex.width, tex.height);
        SimpleFill(verts, uvs, cols, uv, mAtlas.premultipliedAlpha);
    }
}
