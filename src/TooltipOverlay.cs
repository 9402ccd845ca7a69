/*
 * Shared overlay layer that hosts tooltips. Show reuses the live instance or loads one from
 * config, and the overlay destroys itself, together with the tooltips parented under it, on the
 * first mouse-button release after its first two frames.
 */
using UnityEngine;

public class TooltipOverlay : MonoBehaviour
{
	private static TooltipOverlay Instance;

	public static TooltipOverlay Show()
	{
		if (!Instance)
		{
			Instance = RootUI.AddPrefab<TooltipOverlay>(ResourceLoader.Instance.Load(Config.Shared.uiConfig.tooltipOverlayPrefab));			
		}
		return Instance;
	}

	/// <summary>
	/// Skipping two Update calls stops the release of the click that opened the tooltip from
	/// closing it at once.
	/// </summary>
	private int delayBeforeCanDestroy = 2;

	private void Awake()
	{
		// Whichever instance wakes becomes the shared one, however it was created.
		Instance = this;
	}

	// Update is called once per frame
	void Update()
	{
		if (delayBeforeCanDestroy > 0)
		{
			delayBeforeCanDestroy--;
			return;
		}
		if (Input.GetMouseButtonUp(0))
		{
			Destroy(gameObject);
		}
	}
}
