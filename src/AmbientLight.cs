/*
 * Applies a serialized ambient lighting setup to the global RenderSettings while enabled, and puts
 * the previous setup back when disabled. OnEnable claims the static Current slot, saves the six
 * current RenderSettings values into the popped fields, then writes the serialized values through
 * Deploy. OnDisable reverses this only for the instance that holds Current. An instance enabled
 * while another is active only logs a warning and changes nothing.
 */
using Fabric;
using UnityEngine;
using UnityEngine.Rendering;

// Sets ambient light.
public class AmbientLight : MonoBehaviour
{
	[SerializeField] private AmbientMode mode = AmbientMode.Flat;
	
	// Define properties
	[SerializeField] private Color light;
	[SerializeField] private Color equatorColour;
	[SerializeField] private Color skyColour;
	[SerializeField] private Color groundColour;
	[SerializeField] private float intensity;
	
	// Store popped values
	private AmbientMode poppedAmbientMode;
	private Color poppedAmbientLight;
	private Color poppedAmbientEquatorColour;
	private Color poppedAmbientSkyColour;
	private Color poppedAmbientGroundColour;
	private float poppedAmbientIntensity;

	/// <summary>
	/// Holds the instance whose values are applied; while it is non-null, other instances cannot
	/// apply theirs.
	/// </summary>
	public static AmbientLight Current
	{
		get;
		private set;
	}

	public void OnEnable()
	{
		if (Current != null)
		{
			Logger.Warn("Another active ambient light was detected. Doing nothing.");
			return;
		}
		Current = this;

		poppedAmbientMode = RenderSettings.ambientMode;
		poppedAmbientLight = RenderSettings.ambientLight;
		poppedAmbientEquatorColour = RenderSettings.ambientEquatorColor;
		poppedAmbientSkyColour = RenderSettings.ambientSkyColor;
		poppedAmbientGroundColour = RenderSettings.ambientGroundColor;
		poppedAmbientIntensity = RenderSettings.ambientIntensity;

		Deploy(mode,
					light,
					equatorColour,
					skyColour,
					groundColour,
					intensity);
	}

	private void OnDisable()
	{
		if(Current == this)
		{
			Current = null;

			// Revert values
			Deploy(poppedAmbientMode,
						poppedAmbientLight,
						poppedAmbientEquatorColour,
						poppedAmbientSkyColour,
						poppedAmbientGroundColour,
						poppedAmbientIntensity);
		}
	}

	/// <summary>
	/// In Flat mode the sky colour is written from light rather than skyColour: Flat with a grey
	/// light and a blue skyColour writes grey to both ambientLight and ambientSkyColor.
	/// </summary>
	private static void Deploy(AmbientMode mode,
									Color light,
									Color equatorColour,
									Color skyColour,
									Color groundColour,
									float intensity)
	{
		RenderSettings.ambientMode = mode;
		RenderSettings.ambientLight = light;
		RenderSettings.ambientEquatorColor = equatorColour;
		RenderSettings.ambientSkyColor = mode == AmbientMode.Flat ? light : skyColour;
		RenderSettings.ambientGroundColor = groundColour;
		RenderSettings.ambientIntensity = intensity;
	}
}
