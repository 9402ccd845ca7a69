// Stand-in for NGUI's UIBasicSprite (NGUI UI library): the shared part of sprites and textures: the
// draw type, the fill direction and amount, and the region drawn.
using UnityEngine;

public abstract class UIBasicSprite : UIWidget
{
    public enum Type
    {
        Simple,
        Sliced,
        Filled,
    }

    public enum FillDirection
    {
        Radial90,
        Radial180,
        Radial360,
    }

    [SerializeField] protected Type mType = Type.Simple;
    [SerializeField] protected FillDirection mFillDirection = FillDirection.Radial360;
    [SerializeField] protected float mFillAmount = 1f;
    // The part of the widget drawn: left, bottom, right, top as fractions of its size.
    [SerializeField] protected Vector4 mDrawRegion = new Vector4(0f, 0f, 1f, 1f);

    public virtual Type type { get { return mType; } set { mType = value; } }

    public FillDirection fillDirection { get { return mFillDirection; } }

    public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }

    // Border sizes: left, bottom, right, top.
    public virtual Vector4 border { get { return Vector4.zero; } }

    public virtual float pixelSize { get { return 1f; } }

    public override Vector4 drawingDimensions
    {
        get
        {
            var v = base.drawingDimensions;
            return new Vector4(
                Mathf.Lerp(v.x, v.z, mDrawRegion.x),
                Mathf.Lerp(v.y, v.w, mDrawRegion.y),
                Mathf.Lerp(v.x, v.z, mDrawRegion.z),
                Mathf.Lerp(v.y, v.w, mDrawRegion.w));
        }
    }

    // One quad over the drawn area with the given texture coordinates and the widget's colour.
    protected void SimpleFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols, Rect uv, bool premultiplied)
    {
        var v = drawingDimensions;
        verts.Add(new Vector3(v.x, v.y));
        verts.Add(new Vector3(v.x, v.w));
        verts.Add(new Vector3(v.z, v.w));
        verts.Add(new Vector3(v.z, v.y));

        uvs.Add(new Vector2(uv.xMin, uv.yMin));
        uvs.Add(new Vector2(uv.xMin, uv.yMax));
        uvs.Add(new Vector2(uv.xMax, uv.yMax));
        uvs.Add(new Vector2(uv.xMax, uv.yMin));

        var c = color;
        c.a = finalAlpha;
        Color32 col = premultiplied ? NGUITools.ApplyPMA(c) : c;
        for (int i = 0; i < 4; i++) cols.Add(col);
    }
}
