// Stand-in for NGUI's UIAtlas and UISpriteData (NGUI UI library): a material whose texture holds named
// sprites, each a pixel rectangle with borders.
using System.Collections.Generic;
using UnityEngine;

public class UISpriteData
{
    public string name = "Sprite";
    public int x;
    public int y;
    public int width;
    public int height;
    public int borderLeft;
    public int borderRight;
    public int borderTop;
    public int borderBottom;
}

public class UIAtlas : MonoBehaviour
{
    [SerializeField] Material material;
    [SerializeField] List<UISpriteData> mSprites = new List<UISpriteData>();
    [SerializeField] float mPixelSize = 1f;

    public Material spriteMaterial { get { return material; } set { material = value; } }

    public Texture texture { get { return material != null ? material.mainTexture : null; } }

    public List<UISpriteData> spriteList { get { return mSprites; } set { mSprites = value; } }

    public float pixelSize { get { return mPixelSize; } }

    // True when the atlas shader expects colours with alpha already multiplied in.
    public bool premultipliedAlpha
    {
        get { return material != null && material.shader != null && material.shader.name.Contains("Premultiplied"); }
    }

    public UISpriteData GetSprite(string name)
    {
        if (string.IsNullOrEmpty(name)) return null;
        foreach (var sp in mSprites)
            if (sp != null && sp.name == name) return sp;
        return null;
    }
}
