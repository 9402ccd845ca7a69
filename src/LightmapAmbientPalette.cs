/*
 * Stores named ambient lighting presets as an asset. Capture copies the current RenderSettings
 * ambient values into one entry, and Deploy writes them back to apply it.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering;




public class LightmapAmbientPalette : ScriptableObject
{

	[Serializable]
	public class AmbientLightData
	{
		public string name;
		public Color Light;
		public Color EquatorColour;
		public Color SkyColour;
		public Color GroundColour;
		public float Intensity;
		public AmbientMode Mode = AmbientMode.Flat;

		public void Deploy()
		{
			RenderSettings.ambientMode = Mode;
			RenderSettings.ambientLight = Light;
			RenderSettings.ambientIntensity = Intensity;
			RenderSettings.ambientEquatorColor = EquatorColour;
			RenderSettings.ambientGroundColor = GroundColour;
			RenderSettings.ambientSkyColor = SkyColour;
		}

		public void Capture()
		{
			// Captures every deployed field but name, which stays as set in the asset.
			Light = RenderSettings.ambientLight;
			Intensity = RenderSettings.ambientIntensity;
			EquatorColour = RenderSettings.ambientEquatorColor;
			GroundColour = RenderSettings.ambientGroundColor;
			SkyColour = RenderSettings.ambientSkyColor;
			Mode = RenderSettings.ambientMode;
		}
	}


	/// <summary>
	/// Starts empty rather than null, so a fresh asset can be iterated safely.
	/// </summary>
	public AmbientLightData[] ambientLightData = new AmbientLightData[0];
}
