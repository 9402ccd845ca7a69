using UnityEngine;

/// <summary>
/// The building info tip of the battle and visit HUDs; it is offered only while available.
/// </summary>
public class BuildingInfoTip : MonoBehaviour
{
	public void SetAvailable(bool available)
	{
		gameObject.SetActive(available);
	}
}
