/*
 * Turns off every ReflectionProbe object in the hierarchy, inactive ones included, when the device
 * model string begins with the prefix checked here.
 */
using UnityEngine;

public class SpaceshipView : TroopLeftAndCentralBackgroundView {

	void Start()
	{
		if(WolfDevice.Model.StartsWith("iPad4,"))
		{
			Component [] reflections = gameObject.GetComponentsInChildren(typeof(ReflectionProbe), true);
			if(reflections != null)
			{
				foreach (Component reflection in reflections)
				{
					reflection.gameObject.SetActive(false);
				}
			}
		}
	}
}
