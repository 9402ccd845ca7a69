/*
 * Keeps the listed objects hidden after enabling until a screen transition reaches FadedOut; if
 * the object is enabled while the transition is FadingOut, they are shown at once.
 */
using UnityEngine;

public class EnableAfterTransition : MonoBehaviour 
{
	[SerializeField]
	private GameObject[] objects;
	
	private bool transitionCheck;

	private void OnEnable()
	{
		if(Transition.State != TranstionState.FadingOut)
		{
			transitionCheck = true;
		}
		else
		{
			transitionCheck = false;
		}
				
		GameObjectUtils.SetAllActive(!transitionCheck, objects);
	}
	
	private void Update()
	{
		if(transitionCheck && Transition.State == TranstionState.FadedOut)
		{
			transitionCheck = false;
			
			GameObjectUtils.SetAllActive(true, objects);
		}
	}
}
