/*
 * Listens for clicks on this object and forwards each one to the active TroopSelectView's tap
 * handler, which raycasts to find the tapped troop.
 */
using UnityEngine;

using com.torvinex.wolf.config;

public class TroopSelectBackgroundDragger : MonoBehaviour
{
	void Start()
	{
		var listener = UIEventListener.Get(gameObject);
		listener.onDrag += HandleDrag;
		listener.onClick += HandleTap;
	}
	
	private void HandleDrag(GameObject go, Vector2 drag)
	{
	}

	private void HandleTap(GameObject go)
	{
		if (DialogBackgroundSceneView<TroopSelectView>.Instance)
		{
			DialogBackgroundSceneView<TroopSelectView>.Instance.HandleTap();
		}
	}
}
