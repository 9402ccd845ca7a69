/*
 * Positions a highlight arrow each frame, either following a UI transform or projecting a world
 * offset, entity position or target into UI space. It then adds a UI offset, optionally turns the
 * arrow toward the UI origin, and counts down an optional lifetime. The CreateFor methods load the
 * configured arrow prefab, attach it under the UI root and set the mode and offsets. They return
 * null when the prefab does not load.
 */
using UnityEngine;

public class ActionHighlightOverlay : MonoBehaviour {
	[SerializeField] private Transform OffsetTarget = null;
	
	// Is this highlight 'directional'? (e.g. rotates to point at the center of the screen)
	public bool CanRotate = false;
	
	private Transform target = null;
	private TileEntity entity = null;
	private Vector3 worldOffset = Vector2.zero;
	private Vector3 uiOffset = Vector2.zero;
	private bool isUi = false;

	// If >0, the overlay's lifetime in seconds
	public float LifeLeft = 0;
	
	/// <summary>
	/// Runs after the Update methods, so targets moved this frame are read in their final place.
	/// </summary>
	void LateUpdate () {
		// Position this image
		if (isUi) {
			if (target) {
				transform.position = target.position;
			} else {
				// In UI mode, the overlay destroys itself once its target is gone.
				Destroy(gameObject);
				return;
			}
		} else {
			if (WorldView.Current == null || !WorldView.Current.isActiveAndEnabled) {
				Hide();
				// If no world, destroy the UIAction's gameObject
				return;
			} else if (entity != null) {
				transform.position = TileViewUtils.UIPositionFromWorldView(entity.ViewPosition + worldOffset, transform);
				
				// If no longer in our world, hide
				if (entity.World != TileWorld.Primary) {
					Hide();
				}
			} else if (target) {
				transform.position = TileViewUtils.UIPositionFromWorldView(target.position + worldOffset, transform);
			} else {
				transform.position = TileViewUtils.UIPositionFromWorldView(worldOffset, transform);
			}
		}
		
		// Apply ui offset
		transform.localPosition += uiOffset;
		
		
		if (CanRotate) {
			// Point at the center
			var p = transform.localPosition;
			// Turns the arrow's up axis toward the local origin; for example, localPosition
			// (100,0) points it along (-1,0).
			transform.rotation = Quaternion.LookRotation(Vector3.forward, new Vector3(-p.x, -p.y, 0));
		}

		// Zero or less means no time limit.
		if (LifeLeft > 0) {
			LifeLeft -= Time.deltaTime;
			if (LifeLeft <= 0) {
				Hide();
				return;
			}
		}
	}
	
	public void Hide() {
		Destroy(gameObject);
	}
	
	// Creation
	
	public static ActionHighlightOverlay CreateForUi(Transform target, Vector2 offset) {
		var overlay = ActionHighlightOverlay.Create(true);
		if (!overlay) {
			return null;
		}
		
		overlay.isUi = true;
		overlay.target = target;
		overlay.uiOffset = new Vector3(offset.x, offset.y, 0);
		return overlay;
	}
	
	public static ActionHighlightOverlay CreateForWorld(Vector3 offset) {
		var overlay = ActionHighlightOverlay.Create(false);
		if (!overlay) {
			return null;
		}
		
		// Offsets are converted from model to view space once, at creation.
		overlay.worldOffset =  TileViewUtils.ModelToView(offset);
		return overlay;
	}
	
	public static ActionHighlightOverlay CreateForWorld(TileEntity entity, Vector3 offset) {
		var overlay = ActionHighlightOverlay.Create(false);
		if (!overlay) {
			return null;
		}
		
		overlay.entity = entity;
		overlay.worldOffset = TileViewUtils.ModelToView(offset);
		return overlay;
	}
	
	private static ActionHighlightOverlay Create(bool atTop) {
		var prefab = ResourceLoader.Instance.Load(Config.UIConfig.highlightArrow);
		if (!prefab) {
			return null;
		}
		
		// UI highlights go through RootUI.AddPrefab. World ones become plain children of the UI
		// root, and any panel on them is placed at depth -20.
		if (atTop) {
			return RootUI.AddPrefab<ActionHighlightOverlay>(prefab);
		} else {
			var gameObject = NGUITools.AddChild(RootUI.Instance.gameObject, prefab as GameObject);
			
			// HACK: The UIActions panel is the only thing that's close to -20
			UIPanel panel = gameObject.GetComponent<UIPanel>();
			if (panel) {
				panel.depth = -20;
			}
			
			return gameObject.GetComponent<ActionHighlightOverlay>();
		}
	}
}
