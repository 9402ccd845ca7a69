using UnityEngine;

/// <summary>
/// What the side bar holds: shown while the bar is open, and taking touches only while the bar
/// stands still and open.
/// </summary>
public class SideBarContent : MonoBehaviour
{
	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public void SetInteractable(bool interactable)
	{
		foreach (var button in GetComponentsInChildren<ButtonSymbol>(true))
		{
			if (interactable)
			{
				button.Enable();
			}
			else
			{
				button.Disable();
			}
		}
	}
}
