/*
 * Connects a TileWorld's display bridge to the WorldView on the same GameObject. HUD changes open,
 * close or show the battle HUD, and pan, zoom and lock actions drive View.Camera. SetWorld
 * subscribes and then applies the bridge's current values at once, so the view also reflects state
 * set before this handler was attached. OnDestroy unsubscribes from the same bridge.
 */
using UnityEngine;
using com.torvinex.wolf.config;

/// <summary>
/// World display bridge handler.
/// Since we have our WorldView adjust visuals live as active entities are added and removed,
/// Something for any WorldView to perform is using a World's DisplayBridge as well as a goal
/// </summary>
public class WorldDisplayBridgeHandler : MonoBehaviour
{
	private WorldView View;
	private TileWorld World;

	public WorldDisplayBridgeHandler ()
	{
	}

	public void SetWorld (TileWorld world)
	{
		View = GetComponent<WorldView> ();
		World = world;
		
		WorldDisplayBridge db = World.DisplayBridge;
		db.HudChanged += HandleHudChanged;
		HandleHudChanged (World.DisplayBridge.Hud);
		db.CameraLockingChanged += HandleCameraLockingChanged;
		HandleCameraLockingChanged (db.CameraLocking);
		db.PanningChanged += HandlePanningChanged;
		HandleCameraLockingChanged (db.CameraLocking);
		db.CameraZoomingChanged += HandleZomingChanged;
		HandleZomingChanged (db.CameraZooming);
	}
	
	/// <summary>
	/// A null HUD or NoHud closes any open HUD; Battle opens a BattleHud if one is not already
	/// shown; other HUD types change nothing.
	/// </summary>
	private void HandleHudChanged (SetHudAction hud)
	{
		if (hud == null || hud.type == HudType.NoHud) {
			if (View.HudUi) {
				View.HudUi.Close ();
			}
			View.HudUi = null;
		} else if (hud.type == HudType.Battle) {
			bool newlyDisplayed = false;
			if (!(View.HudUi is BattleHud)) {
				newlyDisplayed = true;
				if (View.HudUi) {
					View.HudUi.Close ();
				}
				View.HudUi = BattleHud.Show();
				View.HudUi.CanExit = hud.canExit;
			}

			// A newly opened HUD that should be visible is first set hidden and then set visible
			// with true as the second argument. An existing HUD just follows hud.hidden, with the
			// second argument false only when it was newly opened.
			if (!hud.hidden && newlyDisplayed != false) {
				View.HudUi.SetVisible (false, false);
				View.HudUi.SetVisible (true, true);
			} else {
				View.HudUi.SetVisible (!hud.hidden, !newlyDisplayed);
			}
		}
	}

	/// <summary>
	/// A positive zoomHeight is clamped to maxZoom (50 with maxZoom 40 gives 40), otherwise the
	/// current height is kept. With a selector, pan.x and pan.y become offsets from the first
	/// matching entity's center.
	/// </summary>
	void HandlePanningChanged (PanCameraAction pan)
	{
		if (pan != null && View) {
			float height = View.Camera.CameraHeight;
			if (pan.zoomHeight > 0) {
				height = pan.zoomHeight > View.Camera.maxZoom ? View.Camera.maxZoom : pan.zoomHeight;
			}
			if (pan.selector != null) {
				TileEntity entity = World.Entities.Entities.Find ((TileEntity e) => {
					return e.Matches (pan.selector);
				});
				if (entity != null) {
					View.Camera.PanToPosition (entity.CenterPosition.x + pan.x, entity.CenterPosition.y + pan.y, pan.seconds, height);
				} else {
					Logger.WarnCh ("actions", "Could not find building to pan to.");
				}
			} else {
				View.Camera.PanToPosition (pan.x, pan.y, pan.seconds, height);
			}
		}
	}
	
	void HandleZomingChanged (ZoomCameraAction zoom)
	{
		if (zoom != null && View) {
			View.Camera.AnimateCameraHeight (zoom.height, zoom.seconds);
		}
	}

	/// <summary>
	/// A locked action makes the camera non-draggable, and an unlocked one restores dragging.
	/// </summary>
	void HandleCameraLockingChanged (LockCameraAction locking)
	{
		if (locking != null && View) {
			View.Camera.Draggable = !locking.locked;
		}
	}

	#region Unsubscribe
	
	void OnDestroy ()
	{
		if (World != null) {
			WorldDisplayBridge db = World.DisplayBridge;
			db.HudChanged -= HandleHudChanged;
			db.CameraLockingChanged -= HandleCameraLockingChanged;
			db.PanningChanged -= HandlePanningChanged;
		}
	}
	
	#endregion
}
