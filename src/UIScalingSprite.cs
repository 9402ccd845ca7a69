/*
 * Extends an NGUI sprite with two ways of fitting an atlas sprite into a widget of a different
 * shape, plus an optional mask baked into a new texture. ScaleToFit shrinks the drawn quad to the
 * sprite's aspect ratio through drawingDimensions. ScaleToFillAuto keeps the full quad and chooses
 * a cropped UV rectangle in ScalingFill, guided by the Center rectangle. ApplyMask renders the
 * sprite through a masking material into a texture handed to AutoReleaseTextureSprite, switches
 * Mode to Disabled, and records the state before and after baking. The serialization callbacks
 * restore the pre-bake state before saving and reapply the baked state after loading.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UIScalingSprite : UISprite, ISerializationCallbackReceiver
{
    /// <summary>
    /// When set, ScalingFill writes each vertex colour as that corner's 0 or 255 position across
    /// the quad, with the widget alpha, instead of the tint colour.
    /// </summary>
    public bool ColoursAreRelativeUVs;
    
    public enum ScalingMode
    {
        Disabled,           // Normal functionality
        ScaleToFillAuto,    // scale until width or height meet constraints, crop the remainder using center-matching
        ScaleToFit,         // scale until width and height meet constraints, use partial drawing region when deconstraining
    }
    
    [SerializeField]
    public ScalingMode Mode = ScalingMode.ScaleToFillAuto;
    /// <summary>
    /// Center is a fraction of the sprite; ScalingFill mirrors its vertical position (1 minus the
    /// centre's y) before use, so with the default the region spans x 0.1 to 0.9 and y 0.2 to 1.0.
    /// </summary>
    [SerializeField]
    public Rect Center = new Rect(0.1f, 0f, 0.8f, 0.8f);

    public Texture2D mask;
    [CmsAssetReference(typeof(Texture2D))]
    public string maskAsset;
    /// <summary>
    /// Material used for the bake blit; it receives _MainTex, _MaskTex and _SpriteUVRect, and
    /// without it ApplyMask only unbakes.
    /// </summary>
    public Material maskBaker;

    /// <summary>
    /// The unbaked fields hold the sprite state before the last bake and the baked fields the state
    /// just after it; UnbakeMask and ReapplyBakedMask switch between them.
    /// </summary>
    private bool isMaskBaked;
    private ScalingMode unbakedMode;
    private UIAtlas unbakedAtlas;
    private string unbakedSpriteName;
    private ScalingMode bakedMode;
    private UIAtlas bakedAtlas;
    private string bakedSpriteName;

    /// <summary>
    /// The atlas is not copied, so the source's sprite name has to exist in this sprite's own
    /// atlas.
    /// </summary>
    public void CopySpriteFrom(UIScalingSprite source)
    {
        Center = source.Center;
        Mode = source.Mode;
        spriteName = source.spriteName;
    }
    
#region Custom drawing region

    public override Vector4 drawingDimensions
    {
        get
        {
            var spriteData = GetAtlasSprite();
            // Only ScaleToFit with a sprite found in the atlas changes the drawing rectangle;
            // other modes use NGUI's own.
            if (spriteData != null && Mode == ScalingMode.ScaleToFit)
            {
                Vector2 pivotOffset = this.pivotOffset;
                int w = mWidth;
                int h = mHeight;
                // Example: a 100x50 sprite in a 200x50 widget gives spriteRatio 2 and baseRatio 1,
                // so w becomes 200 * 0.5 = 100 and the quad keeps the sprite's 2:1 shape.
                var spriteRatio = (float)mWidth / spriteData.width;
                var baseRatio = (float)mHeight / spriteData.height;
                if (spriteRatio > baseRatio)
                {
                    // Apply letterboxing
                    w = Mathf.RoundToInt((float)w * (baseRatio / spriteRatio));
                }
                else
                {
                    // Apply pillarboxing
                    h = Mathf.RoundToInt((float)h * (spriteRatio / baseRatio));
                }

                // The shrunk rectangle is placed by the widget pivot, so a centred pivot keeps the
                // quad centred in the widget.
                var left = -pivotOffset.x * w;
                var top = -pivotOffset.y * h;
                var right = left + w;
                var bottom = top + h;

                Vector4 border = this.border * atlas.pixelSize;
                var borderX = border.x + border.z;
                var borderY = border.y + border.w;

                // mDrawRegion values between 0 and 1 trim the quad from each side, but the lerp
                // bounds always keep the combined border widths, scaled by the atlas pixel size,
                // inside it.
                var cropLeft = Mathf.Lerp(left, right - borderX, mDrawRegion.x);
                var cropTop = Mathf.Lerp(top, bottom - borderY, mDrawRegion.y);
                var cropRight = Mathf.Lerp(left + borderX, right, mDrawRegion.z);
                var cropBottom = Mathf.Lerp(top + borderY, bottom, mDrawRegion.w);

                return new Vector4(cropLeft, cropTop, cropRight, cropBottom);
            }
            else
            {
                return base.drawingDimensions;
            }
        }
    }

#endregion
#region UISprite override methods

    public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
    {
        // Only ScaleToFillAuto builds its own geometry; ScaleToFit reaches rendering through the
        // drawingDimensions override, and Disabled is plain NGUI drawing.
        if (Mode == ScalingMode.ScaleToFillAuto)
        {
            ScalingFill(verts, uvs, cols);
        }
        else
        {
            base.OnFill(verts, uvs, cols);
        }
    }
    
#endregion
#region Scaling fill override
    // Based on the NGUI UISprite.CenterFill function
    protected void ScalingFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
    {
        // Builds one quad over drawingDimensions and picks its UV rectangle in atlas pixels. If
        // the widget fits inside the sprite with a compatible shape, the rectangle is a window at
        // the widget's own size. Otherwise it is a full-width or full-height band of the sprite.
        float w = mWidth;
        float h = mHeight;

        // No sprite cached, look it up in the atlas
        if (mSprite == null)
        {
            // The looked-up sprite is cached in mSprite; if the name is not in the atlas, nothing
            // is added to the lists.
            mSprite = atlas.GetSprite(spriteName);
        }

        if (mSprite == null)
        {
            return;
        }
        
        var imageWidth = (float)mSprite.width;
        var imageHeight = (float)mSprite.height;
        var center = this.Center;
        center.center = new Vector2(center.center.x, 1 - center.center.y);

        // Enforce the minimum background size
        float borderMinWidth = center.width * mSprite.width;
        // If the widget is smaller than the Center region, both sides are scaled by the larger
        // shortfall to keep the widget's shape. Example: a 100x100 sprite with a 0.8x0.8 Center
        // needs 80x80, so a 40x60 widget gets adjust = max(2, 1.33) = 2 and is treated as 80x120.
        float borderMinHeight = center.height * mSprite.height;
        if (w < borderMinWidth || h < borderMinHeight)
        {
            float adjust = Mathf.Max(borderMinWidth / w, borderMinHeight / h);
            w *= adjust;
            h *= adjust;
        }

        var inner = new Rect();
        // The UV rectangle starts as the whole sprite in atlas pixels and is narrowed below.
        inner.Set(
                (float)mSprite.x,
                (float)mSprite.y,
                (float)mSprite.width,
                (float)mSprite.height);

        // vertRatio and horizRatio bound the height-to-width ratios handled by the plain window
        // path; a widget larger than the sprite, or with a ratio outside that range, takes the
        // band path.
        var vertRatio = imageHeight / borderMinWidth;
        var horizRatio = borderMinHeight / imageWidth;
        var spriteRatio = h / w;
        if (w > imageWidth || h > imageHeight || spriteRatio > vertRatio || spriteRatio < horizRatio)
        {
            var xRatio = imageWidth / w;
            var yRatio = imageHeight / h;
            bool isVertical;
            // A ratio beyond either bound picks the band direction directly. Otherwise the widget
            // is larger than the sprite, and the axis where it exceeds the sprite decides, with
            // xRatio and yRatio compared when it exceeds both.
            if (spriteRatio > vertRatio)
            {
                isVertical = false;
            }
            else if (spriteRatio < horizRatio)
            {
                isVertical = true;
            }
            else
            {
                if (h > imageHeight && w > imageWidth)
                {
                    isVertical = xRatio < yRatio;
                }
                else if (h > imageHeight)
                {
                    isVertical = false;
                }
                else
                {
                    isVertical = true;
                }
            }

            if (isVertical)
            {
                // Example: a 100x100 sprite with Center 0.8x0.8 (flipped yMin 0.2) and a 200x100
                // widget gives spriteRatio 0.5, below horizRatio 0.8. So scaledWidth = 100 * 0.5 =
                // 50, which is under 80, so yOffset = 20 + 15 = 35 and rows 35 to 85 are used at
                // full width.
                var scaledWidth = h * xRatio;
                var yOffset = (center.yMin) * imageHeight;

                if (borderMinHeight < scaledWidth)
                {
                    // When the band is taller than the Center height, it is shifted by yMin / (1 -
                    // Center height) of the excess, the same proportion the window path uses.
                    yOffset -= (center.yMin / (1 - center.height)) * (scaledWidth - borderMinHeight);
                }
                else
                {
                    yOffset += (borderMinHeight - scaledWidth) * 0.5f;
                }
                
                inner.yMin = yOffset + mSprite.y;
                inner.yMax = yOffset + mSprite.y + scaledWidth;
            }
            else
            {
                // The same steps with the axes swapped: the full sprite height is kept and a band
                // scaledHeight wide is placed around the Center region's x range.
                var scaledHeight = w * yRatio;
                var xOffset = (center.xMin) * imageWidth;

                if (borderMinWidth < scaledHeight)
                {
                    xOffset -= (center.xMin / (1 - center.width)) * (scaledHeight - borderMinWidth);
                }
                else
                {
                    xOffset += (borderMinWidth - scaledHeight) * 0.5f;
                }
                
                inner.xMin = xOffset + mSprite.x;
                inner.xMax = xOffset + mSprite.x + scaledHeight;
            }
        }
        else
        {
            // The window is widget-sized in sprite pixels, and its offset moves from the Center
            // corner toward the sprite corner as the widget grows. Example: for sprite width 100
            // and Center x 0.1 with width 0.8, a widget of width 80 starts at 10, 90 at 5 and 100
            // at 0.
            var baseXOffset = center.xMin * imageWidth;
            var baseYOffset = center.yMin * imageHeight;
            // A Center spanning the whole axis would divide by zero, so no shift is applied in
            // that case.
            if (center.width < 1)
            {
                baseXOffset -= (center.xMin / (1 - center.width)) * (w - borderMinWidth);
            }
            if (center.height < 1)
            {
                baseYOffset -= (center.yMin / (1 - center.height)) * (h - borderMinHeight);
            }
            inner.Set(mSprite.x + baseXOffset, mSprite.y + baseYOffset, w, h);
        }

        // Corners are added as (x,y), (x,w), (z,w), (z,y), and the UVs and colours below must
        // follow the same order.
        var v = drawingDimensions;

        verts.Add(new Vector3(v.x, v.y));
        verts.Add(new Vector3(v.x, v.w));
        verts.Add(new Vector3(v.z, v.w));
        verts.Add(new Vector3(v.z, v.y));

        // ConvertToTexCoords turns atlas pixels into 0 to 1 texture coordinates; without a texture
        // the pixel values are kept.
        if (atlas.texture != null)
        {
            inner = NGUIMath.ConvertToTexCoords(inner, atlas.texture.width, atlas.texture.height);
        }

        uvs.Add(new Vector2(inner.xMin, inner.yMin));
        uvs.Add(new Vector2(inner.xMin, inner.yMax));
        uvs.Add(new Vector2(inner.xMax, inner.yMax));
        uvs.Add(new Vector2(inner.xMax, inner.yMin));

        var c = color;
        c.a = finalAlpha;

        if (ColoursAreRelativeUVs)
        {
            // This branch uses the widget's own alpha, not finalAlpha, and the red and green
            // channels mark each corner's x and y as 0 or 255; for example, the third corner is
            // (255, 255).
            var alphaByte = (byte)Mathf.Clamp(Mathf.RoundToInt(alpha * 255f), 0, 255);
            cols.Add(new Color32(0, 0, 0, alphaByte));
            cols.Add(new Color32(0, 255, 0, alphaByte));
            cols.Add(new Color32(255, 255, 0, alphaByte));
            cols.Add(new Color32(255, 0, 0, alphaByte));
        }
        else
        {
            // With a premultiplied-alpha atlas the tint is premultiplied once, and all four
            // corners get the same colour.
            var col = atlas.premultipliedAlpha ? NGUITools.ApplyPMA(c) : c;
            cols.Add(col);
            cols.Add(col);
            cols.Add(col);
            cols.Add(col);
        }
    }

#endregion
#region Mask baking

    public void ApplyMask()
    {
        // Unbaking first makes a repeated call bake from the pre-bake sprite state instead of an
        // already baked one.
        UnbakeMask();

        if (maskBaker)
        {
            var maskTexture = mask;
            bool maskIsCelled = false;
            // A mask loaded by asset name is flagged so it is released after baking; a directly
            // assigned mask texture is not released.
            if (!maskTexture && !string.IsNullOrEmpty(maskAsset))
            {
                maskTexture = ResourceLoader.Instance.Load<Texture2D>(maskAsset);
                if (maskTexture)
                {
                    maskIsCelled = true;
                }
            }

            if (maskTexture)
            {
                var autoRelease = GetComponent<AutoReleaseTextureSprite>();
                if (autoRelease == null)
                {
                    autoRelease = gameObject.AddComponent<AutoReleaseTextureSprite>();
                }

                var originalTexture = atlas.texture as Texture2D;

                BetterList<Vector2> uvs = new BetterList<Vector2>();
                // OnFill runs into scratch lists only to obtain the current mode's UVs; uvs[0] and
                // uvs[2] are opposite corners, giving the rectangle as x, y, width and height.
                OnFill(new BetterList<Vector3>(), uvs, new BetterList<Color32>());

                // If the fill added no UVs, for example when ScalingFill cannot find the sprite,
                // nothing is baked.
                if (uvs.size > 0)
                {
                    Vector2 uv0 = uvs[0];
                    Vector2 uv1 = uvs[2];
                    var uvRect = new Vector4(uv0.x, uv0.y, uv1.x - uv0.x, uv1.y - uv0.y);
                    maskBaker.SetVector("_SpriteUVRect", uvRect);
                    maskBaker.SetTexture("_MainTex", originalTexture);
                    maskBaker.SetTexture("_MaskTex", maskTexture);

                    // The temporary target matches the widget's width and height and is cleared to
                    // transparent before the blit.
                    var target = RenderTexture.GetTemporary(width, height);
                    target.DiscardContents();
                    target.name = spriteName + "_masked_" + maskTexture.name;
                    var oldTarget = RenderTexture.active;
                    RenderTexture.active = target;
                    GL.Clear(false, true, new Color(0, 0, 0, 0));
                    Graphics.Blit(material.mainTexture, target, maskBaker);

                    // The readback needs this target to still be active, so the previous active
                    // texture is restored only afterwards.
                    var writeableTexture = StupidReadTexture();

                    RenderTexture.active = oldTarget;
                    // The unbaked state is stored before Mode becomes Disabled, and the baked
                    // state after the AutoReleaseTextureSprite call and the mode change, so
                    // UnbakeMask can tell whether anything changed since.
                    unbakedAtlas = atlas;
                    unbakedSpriteName = spriteName;
                    unbakedMode = Mode;
                    isMaskBaked = true;
                    autoRelease.Set(writeableTexture);
                    Mode = ScalingMode.Disabled;
                    bakedAtlas = atlas;
                    bakedSpriteName = spriteName;
                    bakedMode = Mode;
                    RenderTexture.ReleaseTemporary(target);
                }
            }

            if (maskIsCelled)
            {
                ResourceLoader.Instance.Release(maskTexture);
            }
        }
    }

    /// <summary>
    /// Copies the currently active RenderTexture into a new linear ARGB32 texture without mipmaps;
    /// ReadPixels reads from the active target and Apply uploads the result.
    /// </summary>
    private static Texture2D StupidReadTexture()
    {
        var target = RenderTexture.active;
        var writeableTexture = new Texture2D(RenderTexture.active.width, target.height, TextureFormat.ARGB32, false, true);
        writeableTexture.ReadPixels(new Rect(0, 0, target.width, target.height), 0, 0);
        writeableTexture.Apply();
        return writeableTexture;
    }

    public void UnbakeMask()
    {
        if (isMaskBaked)
        {
            // The pre-bake state is restored only if mode, atlas and sprite name still match the
            // recorded bake; if any of them changed since, those changes stay and only the flag is
            // cleared.
            if (bakedMode == Mode && (bakedAtlas == atlas) && bakedSpriteName == spriteName)
            {
                Mode = unbakedMode;
                atlas = unbakedAtlas;
                spriteName = unbakedSpriteName;
            }
            isMaskBaked = false;
        }
    }

    private void ReapplyBakedMask()
    {
        // Acts only while unbaked and only once a bake has recorded an atlas and a sprite name.
        if (!isMaskBaked && bakedAtlas && !string.IsNullOrEmpty(bakedSpriteName))
        {
            Mode = bakedMode;
            atlas = bakedAtlas;
            spriteName = bakedSpriteName;
            isMaskBaked = true;
        }
    }

    /// <summary>
    /// Unbaking before serialization saves the pre-bake mode, atlas and sprite name; the private
    /// bake fields carry no SerializeField attribute, so Unity does not save them, and
    /// OnAfterDeserialize uses their in-memory values to restore the baked state.
    /// </summary>
    public void OnBeforeSerialize()
    {
        UnbakeMask();
    }

    public void OnAfterDeserialize()
    {
        ReapplyBakedMask();
    }
    #endregion
}
