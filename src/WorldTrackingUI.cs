/*
 * WorldTrackingUI keeps a UI element over a tile entity, reprojecting it each LateUpdate and
 * destroying itself once the entity is removed; WorldCanvasOverlayUI adds hiding while the world
 * editor is in edit mode.
 */
using Holoville.HOTween;
using UnityEngine;

public class WorldTrackingUI : MonoBehaviour
{
	public Vector3 Offset;
	public Vector3 WorldOffset;
    public float Scaling = -1;

	public TileEntity TrackingEntity
	{
		get;
		private set;
	}

	public virtual void Track(TileEntity entity)
	{
		TrackingEntity = entity;
		UpdateTrack ();
	}

    protected virtual void LateUpdate()
    {
        UpdateTrack();
    }

	protected void UpdateTrack()
	{
		if (TrackingEntity != null)
		{
			if (TrackingEntity.IsRemoved)
			{
				Destroy(gameObject);
			}
			else if (WorldView.Current)
			{
				Vector3 offset = Offset;
				// Offset is scaled by camera height but WorldOffset is not: at height 50, an
				// Offset of (0,2,0) becomes (0,1,0).
				offset *= 25 / WorldView.Current.Camera.CameraHeight;
				offset += WorldOffset;

				transform.position = TileViewUtils.UIPositionFromWorldView
				(
					TrackingEntity.ViewPosition + offset, 
					transform
				);

                // Scaling at or below zero, the default -1, keeps unit scale; a positive value is
                // divided by camera height.
                transform.localScale = Vector3.one * (!(Scaling > 0) ? 1 : Scaling / WorldView.Current.Camera.CameraHeight);
			}
		}
	}

	protected void DoFloatUpAnimation(Transform target)
	{
		// Moves the target 80 units up from its current position over two seconds, while any
		// widget fades to zero alpha over 1.25 seconds after a 0.75 second delay, so both end
		// together.
		HOTween.To(target, 2f, "localPosition", new Vector3(0f, 80f, 0f), true, EaseType.EaseOutQuart, 0);

		UIWidget needsAlpha = target.GetComponent<UIWidget>();
		if (needsAlpha)
		{
			HOTween.To(needsAlpha, 1.25f, "alpha", 0f, false, EaseType.EaseInQuad, 0.75f);
		}
	}
}

public class WorldCanvasOverlayUI : WorldTrackingUI
{
    WorldEditor wEditor;

    protected virtual void Start()
    {
        if (TrackingEntity != null)
        {
            if (TrackingEntity.World.Editor != null)
            {
                wEditor = TrackingEntity.World.Editor;
                wEditor.EditModeChanged += HandleEditModeChanged;
                HandleEditModeChanged(wEditor.EditMode);
            }
        }
    }

    private void HandleEditModeChanged(bool obj)
    {
        if (this)
        {
            gameObject.SetActive(!obj);
        }
    }

    protected virtual void OnDestroy()
    {
        if (wEditor != null)
        {
            wEditor.EditModeChanged -= HandleEditModeChanged;
        }
    }
}
