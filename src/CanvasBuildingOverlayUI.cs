/*
 * Acts as the base for canvas overlays above buildings. It hides the overlay whenever the world
 * editor enters edit mode and routes presses on a child BoxCollider to the overridable
 * OnPressAction. It removes itself when the tracked entity's world has no editor.
 */
using UnityEngine;

/// <summary>
/// Manages canvas overlays that sit above buildings
/// </summary>
public class CanvasBuildingOverlayUI : WorldTrackingUI
{
    protected WorldEditor editor;

    //-------------------------------------------------------------------------
    protected virtual void Start()
    {
        if (TrackingEntity != null)
        {
            editor = TrackingEntity.World.Editor;
            if (editor != null)
            {

                editor.EditModeChanged += HandleEditModeChanged;

                // Important: Add ButtonSymbolMessage to any colliders!
                BoxCollider collider = GetComponentInChildren<BoxCollider>();

                if(collider)
                {
                    // Only the first BoxCollider found among the children gets the press
                    // forwarder; an overlay without one never receives OnPressAction.
                    collider.gameObject.AddComponent<ButtonSymbolMessage>().OnPressAction = OnPressAction;
                }
            }
            else
            {
                // Destroy takes effect at the end of the frame, so subclass code after base.Start
                // still runs.
                Destroy(gameObject);
            }
        }
    }

    //-------------------------------------------------------------------------
    protected virtual void OnDestroy()
    {
        if (editor != null)
        {
            editor.EditModeChanged -= HandleEditModeChanged;
        }
    }

    //-------------------------------------------------------------------------
    protected virtual void HandleEditModeChanged(bool editMode)
    {
        // Unity's bool check stops the handler from touching a destroyed object that has not yet
        // unsubscribed.
        if (this)
        {
            gameObject.SetActive(!editMode);
        }
    }

    //-------------------------------------------------------------------------
    protected virtual void OnPressAction(bool pressed)
    {
    }

}
