/*
 * Mirrors this object's own enable and disable onto four lists of other objects, switching each
 * list on or off in OnEnable and OnDisable.
 */
using UnityEngine;

public class EnableDisableProxy : MonoBehaviour
{
	[SerializeField]
	private GameObject[] enableOnMyEnable;
	[SerializeField]
	private GameObject[] disableOnMyEnable;
	[SerializeField]
	private GameObject[] enableOnMyDisable;
	[SerializeField]
	private GameObject[] disableOnMyDisable;
	
	private void OnEnable()
	{
		GameObjectUtils.SetAllActive(true, enableOnMyEnable);
		GameObjectUtils.SetAllActive(false, disableOnMyEnable);
	}
	
	private void OnDisable()
	{
		GameObjectUtils.SetAllActive(true, enableOnMyDisable);
		GameObjectUtils.SetAllActive(false, disableOnMyDisable);
	}	
}
