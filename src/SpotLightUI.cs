using UnityEngine;

/// <summary>
/// UI spotlight that stays over a point of the world view while the camera moves.
/// </summary>
public class SpotLightUI : MonoBehaviour
{
	private Vector3 worldPosition;
	private bool tracking;

	public void Track(Vector3 worldPosition)
	{
		this.worldPosition = worldPosition;
		tracking = true;
		UpdatePosition();
	}

	void LateUpdate()
	{
		if (tracking)
		{
			UpdatePosition();
		}
	}

	private void UpdatePosition()
	{
		transform.position = TileViewUtils.UIPositionFromWorldView(worldPosition, transform);
	}
}
