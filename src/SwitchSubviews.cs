/*
 * Three state behaviours change the active subview of the TroopViewComponent above the animator
 * when their state is entered: one selects the alternate view, one the main view, and one calls
 * ToggleActiveSubview. The last two then set a bool, if the parameter exists, on the Animator of
 * the main subview or of the now active subview, so that subview knows how it was entered.
 */
using JsonFx.Json;
using UnityEngine;

public class ToAltView : StateMachineBehaviour
{
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		base.OnStateEnter(animator, stateInfo, layerIndex);

		// GetComponentInParent searches the animator's own object first and then its ancestors; if
		// nothing is found, the behaviour does nothing.
		TroopViewComponent tvc = animator.GetComponentInParent<TroopViewComponent>();

		if(tvc)
		{
			tvc.SetActiveSubview(false, true);
		}
	}
}

public class ToMainView : StateMachineBehaviour
{
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		base.OnStateEnter(animator, stateInfo, layerIndex);

		TroopViewComponent tvc = animator.GetComponentInParent<TroopViewComponent>();

		if (tvc)
		{
			tvc.SetActiveSubview(true, true);
			TroopSubViewComponent mainSubView = tvc.MainSubView;
			if (mainSubView)
			{
				Animator subViewAnimator = mainSubView.GetComponent<Animator>();
				if (subViewAnimator)
				{
					subViewAnimator.SetBoolIfExists("enterAsVehicle", true);
				}
			}
		}
	}
}

public class ToggleSubview : StateMachineBehaviour
{
	public bool EnterAsOther = false;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		base.OnStateEnter(animator, stateInfo, layerIndex);

		TroopViewComponent tvc = animator.GetComponentInParent<TroopViewComponent>();

		if (tvc)
		{
			tvc.ToggleActiveSubview(true);
			TroopSubViewComponent activeSubView = tvc.activeSubView;

			if (activeSubView)
			{
				Animator subViewAnimator = activeSubView.GetComponent<Animator>();
				if (subViewAnimator)
				{
					subViewAnimator.SetBoolIfExists("enterAsOther", EnterAsOther);
				}
			}
		}
	}
}
