/*
 * Animates a water material by scrolling its albedo, wave and foam texture offsets at separate
 * speeds, in the editor as well as in play. On first enable it clones the source material, or the
 * renderer's shared one, onto the renderer. It also captures the source's textures and values into
 * hidden serialized fields, and every enable writes those fields back to the clone. Update
 * advances the three offsets each frame and reapplies them with the shared tiling.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
[ExecuteInEditMode]
public class Water : MonoBehaviour
{
	// Showing (some) parameters in the inspector.
	[SerializeField]
	public Material material;
	[SerializeField]
	private Vector2 albedoSpeed;
	[SerializeField]
	private Vector2 wavesSpeed;
	[SerializeField]
	private Vector2 foamSpeed;
	[SerializeField]
	private Vector2 tiling = Vector2.one;

	[SerializeField]
	[HideInInspector]
	private Material materialInst;
	// Private parameters
	[HideInInspector][SerializeField]
	private Texture materialAlbedo;
	[HideInInspector][SerializeField]
	private Texture materialFoam;
	[HideInInspector][SerializeField]
	private Texture materialWaveNormals;
	[SerializeField][HideInInspector]
	private Texture materialSkyTexture;
	[HideInInspector][SerializeField]
	private float materialWaveIntensity;
	[HideInInspector][SerializeField]
	private float materialFoamIntensity;
	[HideInInspector][SerializeField]
	private float materialSkyIntensity;
	[HideInInspector][SerializeField]
	private float materialWaterOpacity;

	private Vector2 albedoOffset = Vector2.zero;
	private Vector2 wavesOffset = Vector2.zero;
	private Vector2 foamOffset = Vector2.zero;

	private void OnEnable ()
	{
		// materialInst is serialized, so a clone saved with the object is reused and the captured
		// values are not read again from the source.
		if (materialInst == null) {
			InstantiateMaterial();
			CopyFromMaterial(material);
		}

		// Set material properties
		CopyToMaterial(materialInst);
	}
	
	void Update ()
	{
		if (materialInst != null) {
			// Parallax FX
			ScrollUV(albedoSpeed, ref albedoOffset);
			ScrollUV(wavesSpeed, ref wavesOffset);
			ScrollUV(foamSpeed, ref foamOffset);

			// Update material properties
			materialInst.SetTextureOffset("_MainTex", albedoOffset);
			// Tiling is reapplied every frame to all three textures.
			materialInst.SetTextureScale("_MainTex", tiling);
			materialInst.SetTextureOffset("_WaveTex", wavesOffset);
			materialInst.SetTextureScale("_WaveTex", tiling);
			materialInst.SetTextureOffset("_FoamTex", foamOffset);
			materialInst.SetTextureScale("_FoamTex", tiling);
		}
	}

	private void ScrollUV(Vector2 speed, ref Vector2 uv)
	{
		// Offsets wrap with the C# remainder: 0.9 plus 0.2 per second over 0.5 s gives 1.0, which
		// becomes 0. Negative speeds keep negative values above -1.
		uv = uv + speed * Time.deltaTime;
		uv.x = uv.x % 1;
		uv.y = uv.y % 1;
	}
	
	public void InstantiateMaterial()
	{
		// Setup Material
		if (material == null) {
			// Falls back to the renderer's current material. The clone then replaces it, so
			// property changes on the clone leave the source material unchanged.
			material = GetComponent<Renderer>().sharedMaterial;
		}
		if (material != null) {
			materialInst = new Material(material);
			GetComponent<Renderer>().sharedMaterial = materialInst;
		}
	}

	private void CopyFromMaterial(Material mat)
	{
		if (mat == null) {
			return;
		}

		// Get material properties
		if (mat.HasProperty("_MainTex")) {
			materialAlbedo = mat.GetTexture("_MainTex");
		}
		if (mat.HasProperty("_FoamTex")) {
			materialFoam = mat.GetTexture("_FoamTex");
		}
		if (mat.HasProperty("_WaveTex")) {
			materialWaveNormals = mat.GetTexture("_WaveTex");
		}
		if (mat.HasProperty("_SkyTex")) {
			materialSkyTexture = mat.GetTexture("_SkyTex");
		}
		if (mat.HasProperty("_WaveIntensity")) {
			materialWaveIntensity = mat.GetFloat("_WaveIntensity");
		}
		if (mat.HasProperty("_FoamIntensity")) {
			materialFoamIntensity = mat.GetFloat("_FoamIntensity");
		}
		if (mat.HasProperty("_SkyIntensity")) {
			materialSkyIntensity = mat.GetFloat("_SkyIntensity");
		}
		if (mat.HasProperty("_Opacity")) {
			materialWaterOpacity = mat.GetFloat("_Opacity");
		}
	}
	
	private void CopyToMaterial(Material mat)
	{
		// Avoid errors that can happen
		if (mat == null) {
			return;
		}

		// Set material properties
		if (mat.HasProperty("_MainTex")) {
			mat.SetTexture("_MainTex", materialAlbedo);
		}
		if (mat.HasProperty("_FoamTex")) {
			mat.SetTexture("_FoamTex", materialFoam);
		}
		if (mat.HasProperty("_WaveTex")) {
			mat.SetTexture("_WaveTex", materialWaveNormals);
		}
		if (mat.HasProperty("_SkyTex")) {
			mat.SetTexture("_SkyTex", materialSkyTexture);
		}
		if (mat.HasProperty("_WaveIntensity")) {
			mat.SetFloat("_WaveIntensity", materialWaveIntensity);
		}
		if (mat.HasProperty("_FoamIntensity")) {
			mat.SetFloat("_FoamIntensity", materialFoamIntensity);
		}
		if (mat.HasProperty("_SkyIntensity")) {
			mat.SetFloat("_SkyIntensity", materialSkyIntensity);
		}
		if (mat.HasProperty("_Opacity")) {
			mat.SetFloat("_Opacity", materialWaterOpacity);
		}
	}
}
