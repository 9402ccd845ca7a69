using UnityEngine;

/// <summary>
/// Follows a troop while it performs its technique: the camera stands TechniqueCam_Distance back
/// and TechniqueCam_Height up from the troop, turns at most TechniqueCam_MaxTurnDegrees from where
/// it started, and looks at the troop. A touch sends it back.
/// </summary>
public class TechniqueCamera : SpecialCamera
{
	protected override void DoCameraLogic(Camera theCamera)
	{
		if (targetEntity == null || targetEntity.IsRemoved || !targetEntity.Status.Alive)
		{
			CancelCamera(theCamera, true);
			return;
		}

		var features = GameFeatures.Instance;
		Vector3 focusPos = targetEntity.ProjectedViewPosition;

		// Seen from the side the camera already faces, turned toward the troop by no more than
		// the allowed angle.
		Vector3 startForward = cameraOriginalRotation * Vector3.forward;
		startForward.y = 0f;
		Vector3 toTarget = focusPos - cameraOriginalPosition;
		toTarget.y = 0f;
		Vector3 forward = Vector3.RotateTowards(startForward.normalized, toTarget.normalized, features.TechniqueCam_MaxTurnDegrees * Mathf.Deg2Rad, 0f);

		Vector3 camPos = focusPos - forward * features.TechniqueCam_Distance;
		camPos.y = focusPos.y + features.TechniqueCam_Height;

		theCamera.transform.position = Vector3.Lerp(theCamera.transform.position, camPos, Time.deltaTime * features.TechniqueCam_Speed);
		Quaternion look = Quaternion.LookRotation(focusPos - theCamera.transform.position, Vector3.up);
		theCamera.transform.rotation = Quaternion.Slerp(theCamera.transform.rotation, look, Time.deltaTime * features.TechniqueCam_LookSpeed);
	}

	protected override float GetReturnDuration()
	{
		return GameFeatures.Instance.TechniqueCam_ReturnDuration;
	}

	public override bool CancelledByTouch()
	{
		return true;
	}
}
