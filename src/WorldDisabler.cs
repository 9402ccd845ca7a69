/*
 * Hides the current WorldView while any WorldDisabler exists, and Attach adds one as a child of a
 * transform so it is destroyed along with that transform. Each enabled disabler joins a shared
 * static list and waits until the view is ready before hiding it. Destroying the last disabler
 * shows the view again.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class WorldDisabler : MonoBehaviour
{
	private static List<WorldDisabler> disablers = new List<WorldDisabler>();
	

	public static void Attach( Transform transform )
	{
		GameObject obj = new GameObject("WorldViewDisabler", typeof(WorldDisabler));
		obj.transform.parent = transform;
	}

	protected void OnEnable()
	{
		disablers.Add(this);
		StartCoroutine(DisableWorldView());
	}

	private bool wasWorldActiveLastTime = false;
	/// <summary>
	/// Static so it keeps the view's state from before the first hide; a later disabler reading the
	/// state would find the view already hidden.
	/// </summary>
	private static bool? worldActiveBeforeHide = null;
	private bool wasWarMapActiveLastTime = false;

	protected void OnDisable()
	{
		disablers.Remove(this);
	}

	protected void OnDestroy()
	{
		disablers.Remove(this);
		if (disablers.Count <= 0)
		{
			// Re-enable the world
			SetWorldViewVisibility(true);
		}
	}

	private IEnumerator DisableWorldView()
	{
		// Wait until the WorldView is ready to disable
		while (WorldView.Current != null && !WorldView.IsReady())
			yield return null;

		// Disable the world
		if (0 < disablers.Count)
			SetWorldViewVisibility(false);
	}

	private void SetWorldViewVisibility( bool state )
	{
		if ( WorldView.Current )
		{
			if ( state == false )
			{
				if (!worldActiveBeforeHide.HasValue)
					worldActiveBeforeHide = WorldView.Current.gameObject.activeSelf;
				wasWorldActiveLastTime = worldActiveBeforeHide.Value;
				WorldView.Current.gameObject.SetActive(false);
			}
			else
			{
				WorldView.Current.gameObject.SetActive( worldActiveBeforeHide ?? wasWorldActiveLastTime );
				worldActiveBeforeHide = null;
			}
		}
	}
}
