/*
 * Keeps a UI object over a tracked transform by projecting its position plus Offset through the
 * current iso camera each LateUpdate, optionally scaling by field of view or camera height, and
 * destroys itself once a tracked transform becomes null.
 */
using UnityEngine;
using comms;
public class TransformTrackingUI : MonoBehaviour
{
	public Transform TrackingTransform
	{
		get;
		private set;
	}

	public Vector3 Offset;
	public float zoomScaleFactor;
	public float heightScaleFactor;
	bool isTracking;
	
	public virtual void Track(Transform view)
	{
		TrackingTransform = view;
		isTracking = true;
	}
	
	protected virtual void LateUpdate()
	{
		if (TrackingTransform != null)
		{
            IsoCamera cam = IsoCamera.Current;
            if (!cam)
            {
                return;
            }

			transform.position = TileViewUtils.UIPositionFromView
				(
				cam.theCamera, 
				TrackingTransform.position + Offset, 
				transform
				);

			if (zoomScaleFactor != 0)
			{
				transform.localScale = Vector3.one * zoomScaleFactor / cam.theCamera.fieldOfView;
			}

			if (heightScaleFactor != 0)
			{
				// When both factors are nonzero the height-based scale overwrites the
				// field-of-view one.
				transform.localScale = Vector3.one * heightScaleFactor / cam.CameraHeight;
			}
		}
		else if (isTracking)
		{
			Destroy(gameObject);
		}
	}
}
