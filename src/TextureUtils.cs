/*
 * Builds textures from encoded image bytes. The colour bytes load into an RGB24 texture. When
 * separate alpha bytes are present, they load into an Alpha8 texture, and a lazily created
 * composer material merges the two on the GPU into a new, optionally scaled ARGB32 texture. The
 * ResourceLink overload picks that scale and sets the name and wrap mode.
 */
using UnityEngine;

public static class TextureUtils
{
    public static Texture2D CreateTexture2D(ResourceLink resourceLink, string name = null)
    {
        // The scale only takes effect when alpha data exists, because only CombineTexture2D uses
        // it; a colour-only image keeps its decoded size.
        Texture2D texture = CreateTexture2D(resourceLink.JpegData, resourceLink.AlphaJpegData, GetJpgLodScale(resourceLink));
        if (texture == null)
        {
            return null;
        }
        // An explicit name wins; otherwise the name is the resource path's file name without its
        // extension.
        texture.name = !string.IsNullOrEmpty(name) ? name : System.IO.Path.GetFileNameWithoutExtension(ResourceLoader.TryGetResPath(resourceLink.name));
        texture.wrapMode = resourceLink.JpegWrapMode;

        return texture;
    }

    public static Texture2D CreateTexture2D(byte[] rgbData, byte[] alphaData, float scale = 1f)
    {
        // Empty or missing colour data yields null, which the ResourceLink overload checks for.
        if (rgbData == null || rgbData.Length == 0) { 
            return null; 
        }

        Texture2D rgb = CreateTexture2D(rgbData, TextureFormat.RGB24);
        Texture2D output;
        if (alphaData != null && alphaData.Length > 0)
        {
            Texture2D alpha = CreateTexture2D(alphaData, TextureFormat.Alpha8);

            output = CombineTexture2D(rgb, alpha, scale);
            // Both intermediates are destroyed because the combined result is a new texture; in
            // the colour-only branch the RGB texture itself is returned.
            GameObjectUtils.Destroy(rgb);
            GameObjectUtils.Destroy(alpha);
        }
        else
        {
            output = rgb;
        }

        return output;
    }

    public static Texture2D CombineTexture2D(Texture2D colour, Texture2D alpha, float scale = 1f)
    {
        // Sizes round up, e.g. 333x200 at scale 0.5 gives 167x100; the 0 requests no depth buffer.
        RenderTexture rt = RenderTexture.GetTemporary(
            Mathf.CeilToInt(colour.width * scale),
            Mathf.CeilToInt(colour.height * scale),
            0);
        // ReadPixels reads from the active render target, so the previous one is saved here and
        // restored after the readback.
        RenderTexture saveRT = RenderTexture.active;
        RenderTexture.active = rt;

        Texture2D clearTexture = UIUtils.GetSharedBlankTexture();
        // The target is cleared with the blank texture before compositing.
        Graphics.Blit(clearTexture, rt);

        Material composerMaterial = GetComposerMaterial();

        composerMaterial.SetTexture("_MainTex", colour);
        composerMaterial.SetTexture("_AlphaTex", alpha);
        Graphics.Blit(colour, rt, composerMaterial);

        Texture2D output = new Texture2D(rt.width, rt.height, TextureFormat.ARGB32, false);
        output.hideFlags = HideFlags.DontSave;
        output.ReadPixels(new Rect(0f, 0f, rt.width, rt.height), 0, 0, false);
        output.Apply();

        RenderTexture.active = saveRT;
        RenderTexture.ReleaseTemporary(rt);

        return output;
    }

    /// <summary>
    /// The scale is the configured value only when alpha data exists, the device is both low memory
    /// and low performance, and the value is positive; otherwise 1.
    /// </summary>
    public static float GetJpgLodScale(ResourceLink resourceLink) {
        if (resourceLink != null &&
            resourceLink.AlphaJpegData != null && resourceLink.AlphaJpegData.Length > 0 &&
            WolfDevice.IsLowMemory && WolfDevice.IsLowPerformance &&
            Config.Globals.lodLowJpgScaling > 0f) {
            return Config.Globals.lodLowJpgScaling;
        }

        return 1f;
    }

    static Texture2D CreateTexture2D(byte[] data, TextureFormat format)
    {
        Texture2D texture = new Texture2D(1, 1, format, false);

        // Failed decoding is only logged, so the caller still gets the 1x1 texture rather than
        // null.
        if (!texture.LoadImage(data))
        {
            Logger.LogCh("asset", "Invalid JPEG data");
        }

        return texture;
    }

    static Material composerMaterial;

    static Material GetComposerMaterial()
    {
        // The single material is shared across calls, so CombineTexture2D sets both textures each
        // time before blitting.
        if (composerMaterial == null)
        {
            composerMaterial = new Material(Shader.Find("Hidden/TorviNex/Composer"));
        }

        return composerMaterial;
    }
}
