/*
 * Puts the resource texture into the UITexture's mainTexture, and reports it as due for
 * destruction once the UITexture shows a different texture.
 */
using UnityEngine;

[RequireComponent(typeof(UITexture))]
public class AutoReleaseUITexture : GenericAutoRelease<Texture, UITexture> {

    protected override void SetOnContainer(UITexture container, Texture resource) {
        container.mainTexture = resource;
    }

    protected override bool ShouldDestroy(UITexture container, Texture resource) {
        return container && container.mainTexture != resource;
    }
}
