using UnityEngine;

public class CanvasVFXHolder : MonoBehaviour {
	[SerializeField] public GameObject canvasVFX;

	public void SetVFXEnabled(bool state)
	{
		if(!state)
		{
			// Turning the effect off destroys it for good. Passing true afterwards does not bring
			// it back.
			Destroy(canvasVFX);
			canvasVFX = null;
		}
	}
	void OnEnable()
	{
		//When CanvasVFXHolder was turned on (ie, Canvas is opened)
		GameObjectUtils.SetActiveIfExists(canvasVFX, true);
	}
	void OnDisable()
	{
		//When CanvasVFXHolder is turned off (ie, Canvas is closed)
		GameObjectUtils.SetActiveIfExists(canvasVFX, false);
	}
}
