/*
 * Shows a Texture on a UISprite by building a one-sprite atlas for it, with support for
 * asynchronous loads. StartLoadingAssetId records the pending asset id and hides the sprite, and
 * FinishLoadingAssetId applies the texture only if that id is still the pending one. Each set
 * replaces the previous atlas, and release destroys it; Update fades a newly set sprite in. A
 * shader requested before the atlas exists is held and applied once the texture arrives.
 */
using UnityEngine;
using System;
using System.Text.RegularExpressions;

[RequireComponent(typeof(UISprite))]
public class AutoReleaseTextureSprite : GenericAutoRelease<Texture, UISprite> {
    private UIAtlas atlas;
    private string queuedAssetId;
    private Shader queuedShader;

    /// <summary>
    /// Replaces every non-alphanumeric character with an underscore to make the sprite name, so
    /// "icon-01" becomes "icon_01". A null resource gives an empty name, which is replaced with
    /// "auto".
    /// </summary>
    public static Regex NameFixer = new Regex(@"[^a-z0-9]", RegexOptions.IgnoreCase);

    protected override void SetOnContainer(UISprite container, Texture resource) {
        queuedAssetId = null;
        queuedShader = null;
        var name = NameFixer.Replace(string.Empty + resource, "_");
        if(string.IsNullOrEmpty(name)) {
            name = "auto";
        }

        if(atlas) {
            DestroyImmediate(atlas.gameObject);
        }
        atlas = AtlasUtils.CreateAtlasForTexture(resource, name, container.material, transform);

        container.atlas = atlas;
        container.spriteName = name;
    }

    public void StartLoadingAssetId(string assetId) {
        if(assetId != queuedAssetId) {
            EnsureContainer();
            if(container) {
                if(!string.IsNullOrEmpty(queuedAssetId)) {
                    queuedShader = null;
                }

                queuedAssetId = assetId;
                if(queuedAssetId != null) {
                    container.alpha = 0f;
                }
            }
        }
    }

    public void SetShaderToCurrent(Shader shader) {
        if(atlas != null) {
            atlas.spriteMaterial.shader = shader;
        } else if(queuedAssetId != null) {
            queuedShader = shader;
        }
    }

    /// <summary>
    /// While an asset id is pending and the sprite has no atlas yet, base.Update is skipped. After
    /// the texture is set, alpha rises by 5 per second, so a fade from 0 takes 0.2 s.
    /// </summary>
    protected override void Update() {
        if(queuedAssetId != null && container != null && container.atlas == null) {
            return;
        }

        if(container && atlas && container.atlas == atlas && container.alpha < 1f) {
            container.alpha = container.alpha + Time.deltaTime * 5f;
        }
        base.Update();
    }

    public void FinishLoadingAssetId(string assetId, Texture texture, bool wasInstant) {
        if(queuedAssetId == assetId) {
            // Taken before Set, because SetOnContainer clears queuedShader.
            var prevShader = queuedShader;
            Set(texture);
            if(prevShader && atlas) {
                atlas.spriteMaterial.shader = prevShader;
            }
            if(wasInstant) {
               container.alpha = 1f;
            }
        } else {
            Logger.WarnCh("asset", "Not finishing loading " + texture + " into " + this + " because something else started loading");
        }
    }

    protected override void OnRelease(UISprite container, Texture resource) {
        queuedAssetId = null;
        queuedShader = null;
        if(atlas) {
            if(container) {
                container.alpha = 1;
            }
            var go = atlas.gameObject;
            GameObjectUtils.Destroy(go);
            atlas = null;
        }
        base.OnRelease(container, resource);
    }

    /// <summary>
    /// The resource is due for destruction once the sprite uses a different atlas from the one
    /// built here.
    /// </summary>
    protected override bool ShouldDestroy(UISprite container, Texture resource) {
        return container && atlas && container.atlas != atlas;
    }
}
