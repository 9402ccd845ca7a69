using UnityEngine;

/// <summary>
/// Links a sprite to its texture by asset id only, so the texture is loaded when wanted rather
/// than held by the prefab. A JPEG texture may come with a separate alpha texture, joined into
/// one atlas by TryPopulateAtlas. ResourceLoader disables the link when it loads another asset
/// into the sprite.
/// </summary>
[RequireComponent(typeof(UISprite))]
public class WeakTextureUISpriteLink : MonoBehaviour
{
	public string MainTextureGUID;
	public string MainTextureAlphaGUID;

	void OnEnable()
	{
		Repopulate();
	}

	public void Repopulate()
	{
		if (enabled && !string.IsNullOrEmpty(MainTextureGUID))
		{
			ResourceLoader.Instance.LoadInto(GetComponent<UISprite>(), MainTextureGUID, false);
		}
	}

	public void TryPopulateAtlas()
	{
		if (string.IsNullOrEmpty(MainTextureGUID) || string.IsNullOrEmpty(MainTextureAlphaGUID))
		{
			return;
		}

		Texture2D colour = ResourceLoader.Instance.Load<Texture2D>(MainTextureGUID);
		Texture2D alpha = ResourceLoader.Instance.Load<Texture2D>(MainTextureAlphaGUID);
		if (colour && alpha)
		{
			NGUITools.AddMissingComponent<AutoReleaseTextureSprite>(gameObject).Set(TextureUtils.CombineTexture2D(colour, alpha));
		}
	}
}
