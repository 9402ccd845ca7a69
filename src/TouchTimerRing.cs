/*
 * Draws a ring that fills over a given duration at a world point that is projected into UI space
 * every frame. StartFilling restarts the fill coroutine. FinishedFilling and CancelFilling both
 * clear Filled and fade the ring out, after which it deactivates itself.
 */
using UnityEngine;

public class TouchTimerRing : MonoBehaviour
{
	public UISprite FillerSprite;
	private UIWidget Widget;
	private Vector3 WorldPosition;

	public bool Filled { get; private set; }

	public void Awake()
	{
		Widget = GetComponent<UIWidget>();
		// The ring starts hidden and is only shown by StartFilling.
		gameObject.SetActive(false);
	}
	public void StartFilling( Vector3 worldPosition, float endTime)
	{
		this.WorldPosition = worldPosition;
		// Any running fill or fade is stopped, so calling this again restarts from zero.
		StopAllCoroutines( );
		gameObject.SetActive(true);
		StartCoroutine(FillUpTask(endTime));
	}

	void LateUpdate()
	{
		// Runs after the other updates so the ring tracks its world point as the camera moves.
		Vector3 displayPos = TileViewUtils.UIPositionFromWorldView(WorldPosition, transform);
		transform.position = displayPos;
	}

	System.Collections.IEnumerator FillUpTask(float endTimer)
	{
		float currentTimer = 0;
		Widget.alpha = 0;
		Filled = false;
		while( currentTimer < endTimer )
		{
			currentTimer += Time.deltaTime;
			// The ring stays transparent for the first 0.1 s; for a 2 s fill, at 1 s the fill
			// amount is 0.5.
			if( currentTimer > 0.1f )
			{
				Widget.alpha = 1f;
				if( FillerSprite )
				{
					FillerSprite.fillAmount = currentTimer / endTimer;
				}
			}

			yield return null;
		}
		// Filled becomes true only when the whole duration has elapsed; with endTimer 0 or less,
		// that happens on the first step.
		Filled = true;
	}

	System.Collections.IEnumerator FadeOutTask()
	{
		while( Widget.alpha > 0 )
		{
			// Alpha falls by one per second, so a fully opaque ring fades in about one second.
			Widget.alpha -= Time.deltaTime;
			yield return null;
		}
		gameObject.SetActive(false);
	}

	public void FinishedFilling( )
	{
		Filled = false;
		if( gameObject.activeSelf )
		{
			if( FillerSprite )
			{
				// The ring is shown as full before fading, even if the timer had not quite
				// finished.
				FillerSprite.fillAmount = 1;
			}
			StopAllCoroutines();
			StartCoroutine(FadeOutTask( ));
		}
	}
	public void CancelFilling( )
	{
		Filled = false;
		if( gameObject.activeSelf )
		{
			StopAllCoroutines();
			StartCoroutine(FadeOutTask( ));
		}
	}
}
