using UnityEngine;

/// <summary>
/// A camera move that takes over the iso camera while it runs: it follows an entity through
/// DoCameraLogic, and when cancelled blends back to where the camera stood before, over
/// GetReturnDuration seconds.
/// </summary>
public abstract class SpecialCamera
{
	protected TileEntity targetEntity;
	protected EntityView targetEntityView;
	protected Vector3 cameraOriginalPosition;
	protected Quaternion cameraOriginalRotation;
	/// <summary>
	/// Seconds left of the blend back; above zero only while returning.
	/// </summary>
	protected float cameraReturnTimer;

	private float returnDuration;
	private Vector3 returnFromPosition;
	private Quaternion returnFromRotation;
	private bool running;

	public bool IsRunning()
	{
		return running;
	}

	/// <summary>
	/// Following another entity while running keeps the first starting point, so the camera
	/// still returns to where it stood before the first follow.
	/// </summary>
	public virtual void StartFollowingEntity(TileEntity entity, Camera camera, Vector3 currentGroundPos)
	{
		if (!running)
		{
			cameraOriginalPosition = camera.transform.position;
			cameraOriginalRotation = camera.transform.rotation;
		}
		targetEntity = entity;
		targetEntityView = WorldView.Current ? WorldView.Current.FindView(entity) : null;
		cameraReturnTimer = 0f;
		running = true;
	}

	public void StopFollowingEntity(TileEntity entity, Camera camera)
	{
		if (entity == targetEntity)
		{
			CancelCamera(camera);
		}
	}

	/// <summary>
	/// Without a return, or when cancelled again while returning, the camera stops where it is.
	/// </summary>
	public void CancelCamera(Camera camera, bool returnToStart = true)
	{
		if (!returnToStart || cameraReturnTimer > 0f)
		{
			cameraReturnTimer = 0f;
			running = false;
			return;
		}

		returnDuration = GetReturnDuration();
		if (returnDuration <= 0f)
		{
			camera.transform.position = cameraOriginalPosition;
			camera.transform.rotation = cameraOriginalRotation;
			running = false;
			return;
		}

		returnFromPosition = camera.transform.position;
		returnFromRotation = camera.transform.rotation;
		cameraReturnTimer = returnDuration;
	}

	public void Update(Camera camera)
	{
		if (!running)
		{
			return;
		}

		if (cameraReturnTimer > 0f)
		{
			cameraReturnTimer -= Time.deltaTime;
			float ratio = 1f - Mathf.Clamp01(cameraReturnTimer / returnDuration);
			camera.transform.position = Vector3.Lerp(returnFromPosition, cameraOriginalPosition, ratio);
			camera.transform.rotation = Quaternion.Slerp(returnFromRotation, cameraOriginalRotation, ratio);
			if (cameraReturnTimer <= 0f)
			{
				cameraReturnTimer = 0f;
				running = false;
			}
			return;
		}

		DoCameraLogic(camera);
	}

	protected abstract void DoCameraLogic(Camera theCamera);

	protected abstract float GetReturnDuration();

	public abstract bool CancelledByTouch();
}
