/*
 * Bakes a mask into a new texture and returns null if any input is missing. A copy of the mask
 * material gets the base and mask textures, and the base is blitted through it into a render
 * texture of the base's size. The pixels are read back into a Texture2D before the previous active
 * render texture is restored.
 */
using UnityEngine;

public class UiMaskBakeUtil {
    public static Texture2D ApplyMask (Texture baseTexture, Texture2D maskTexture, Material maskBakerSource) {
        if (baseTexture && maskTexture && maskBakerSource) {
            // A copy is used so the source material's texture slots are not changed.
            Material maskBakerCopy = new Material (maskBakerSource);
            maskBakerCopy.SetTexture ("_MainTex", baseTexture);
            maskBakerCopy.SetTexture ("_MaskTex", maskTexture);
            // A rect from 0,0 to 1,1 covers the whole base texture.
            maskBakerCopy.SetVector ("_SpriteUVRect", new Vector4(0f, 0f, 1f, 1f));

            RenderTexture rt = new RenderTexture (baseTexture.width, baseTexture.height, 0, RenderTextureFormat.ARGB32);
            rt.Create ();
            rt.name = baseTexture.name + "_masked_" + maskTexture.name;

            RenderTexture prevRT = RenderTexture.active;
            RenderTexture.active = rt;
            GL.Clear (true, true, Color.clear);
            Graphics.Blit (baseTexture, rt, maskBakerCopy);

            // The readback reads whatever is RenderTexture.active, so it must run before the
            // previous target is restored.
            Texture2D result = StupidReadTexture ();
            RenderTexture.active = prevRT;
            rt.Release ();
            return result;
        } else {
            return null;
        }
    }

    static Texture2D StupidReadTexture () {
        RenderTexture rt = RenderTexture.active;
        // Same size as the active render texture; the last argument requests linear colour space.
        Texture2D result = new Texture2D (rt.width, rt.height, TextureFormat.ARGB32, false, true);
        result.ReadPixels (new Rect (0f, 0f, rt.width, rt.height), 0, 0);
        result.Apply ();
        return result;
    }
}
