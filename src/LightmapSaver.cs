/*
 * Snapshots the scene's lightmaps, lightmap mode, light probes, ambient lighting and skybox when
 * the component is enabled. It writes that snapshot back when disabled, so lighting changed while
 * it is active gets restored. Each OnEnable replaces the previous snapshot.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering;




public class LightmapSaver : MonoBehaviour
{
	private LightmapCanisterData[] lightmaps;
	private LightmapsMode lightmapsMode;
	private LightProbes lightProbes;

	private AmbientLightData ambientData = new AmbientLightData();

	private Material skybox;

	private void OnEnable()
	{
		Capture();
	}

	private void OnDisable()
	{
		Deploy();
	}

	private void Capture()
	{
		// Copies each entry's far and near textures into private holders instead of keeping the
		// LightmapData objects, so later edits to those objects cannot alter the snapshot.
		lightmaps                     = System.Array.ConvertAll(LightmapSettings.lightmaps,                     (l=> new LightmapCanisterData{ lightmapFar = l.lightmapFar, lightmapNear = l.lightmapNear } ));
		lightmapsMode                 = LightmapSettings.lightmapsMode;
		lightProbes                   = LightmapSettings.lightProbes;
		ambientData.Light             = RenderSettings.ambientLight;
		ambientData.Intensity         = RenderSettings.ambientIntensity;
		ambientData.EquatorColour     = RenderSettings.ambientEquatorColor;
		ambientData.GroundColour      = RenderSettings.ambientGroundColor;
		ambientData.SkyColour         = RenderSettings.ambientSkyColor;
		ambientData.Mode              = RenderSettings.ambientMode;
		skybox                        = RenderSettings.skybox;
	}

	private void Deploy()
	{
		// Builds fresh LightmapData objects from the held textures; only far and near maps are
		// restored, since no other fields were captured.
		LightmapSettings.lightmaps                    = System.Array.ConvertAll(lightmaps, (l=> new LightmapData{ lightmapFar = l.lightmapFar, lightmapNear = l.lightmapNear } ));
		LightmapSettings.lightmapsMode                = lightmapsMode;
		LightmapSettings.lightProbes                  = lightProbes;
		RenderSettings.ambientMode                    = ambientData.Mode;
		RenderSettings.ambientLight                   = ambientData.Light;
		RenderSettings.ambientIntensity               = ambientData.Intensity;
		RenderSettings.ambientEquatorColor            = ambientData.EquatorColour;
		RenderSettings.ambientGroundColor             = ambientData.GroundColour;
		RenderSettings.ambientSkyColor                = ambientData.SkyColour;
		RenderSettings.skybox                         = skybox;
	}


	/// <summary>
	/// Holds just the two lightmap textures taken from each LightmapData entry.
	/// </summary>
	private class LightmapCanisterData
	{
		internal Texture2D lightmapFar;
		internal Texture2D lightmapNear;
	}

	/// <summary>
	/// Unlike the palette's preset class, this carries no name and has no Capture or Deploy of its
	/// own.
	/// </summary>
	private class AmbientLightData
	{
		internal Color Light;
		internal Color EquatorColour;
		internal Color SkyColour;
		internal Color GroundColour;
		internal float Intensity;
		internal AmbientMode Mode = AmbientMode.Flat;
	}

}
