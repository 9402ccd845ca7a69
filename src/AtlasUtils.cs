/*
 * Builds a one-sprite atlas under the given parent, and its single sprite spans the whole texture
 * from the origin.
 */
using UnityEngine;

public static class AtlasUtils
{
	public static UIAtlas CreateAtlasForTexture(Texture texture, string spriteName, Material material, Transform parent)
	{
		UIAtlas result;

		// Only the shader of the passed material is reused; without a material, Unlit/Transparent
		// Colored is looked up.
		var atlasMaterial = new Material(material == null ? Shader.Find("Unlit/Transparent Colored") : material.shader);
		atlasMaterial.mainTexture = texture;

		result = new GameObject("Atlas_" + spriteName).AddComponent<UIAtlas>();
		result.transform.parent = parent;
		result.spriteMaterial = atlasMaterial;

		var spriteData = new UISpriteData();
		spriteData.name = spriteName;
		spriteData.x = 0;
		spriteData.y = 0;
		spriteData.width = texture.width;
		spriteData.height = texture.height;
		result.spriteList = new System.Collections.Generic.List<UISpriteData> ();
		result.spriteList.Add (spriteData);

		return result;
	}
}
