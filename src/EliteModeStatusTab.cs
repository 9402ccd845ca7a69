/*
 * Fills its container with the elite mode stage's own panel while that stage is waiting, active or
 * post, and with the declare prefab otherwise. It subscribes to the current stage's
 * TransitionedOut event, whose argument becomes the new stage, so each transition resubscribes the
 * tab and rebuilds the container. Disabling or destroying the tab drops the subscription.
 */
using UnityEngine;
using com.torvinex.wolf.config;


public class EliteModeStatusTab : MonoBehaviour 
{
	[SerializeField]		private UIWidget stageContainer;
	[SerializeField]		private GameObject declarePrefab;

	private EliteModeStage stage;
	private bool started = false;

	private void Start()
	{		
		started = true;
		SetStageHandler(Session.Instance.Profile.Contests.EliteMode);
		Populate();
	}

	/// <summary>
	/// Unsubscribes from the old stage first so each stage carries at most one handler from this
	/// tab; a null or non-elite stage leaves no subscription.
	/// </summary>
	private void SetStageHandler(ContestStageBase newStage)
	{
		if (stage != null) stage.TransitionedOut -= SetStageHandler;
		
		stage = newStage as EliteModeStage;

		if (stage != null)
		{
			stage.TransitionedOut += SetStageHandler;
			Populate();
		}
	}

	protected virtual void OnEnable() 
	{
		// Skips the enable that comes before Start; later enables resubscribe to the session's
		// current stage.
		if(started)
		{
			SetStageHandler(Session.Instance.Profile.Contests.EliteMode);
			Populate();
		}
	}
	
	protected virtual void OnDisable() 
	{
		SetStageHandler(null);
	}	

	private void Populate()
	{
		GameObjectUtils.DestroyChildren(stageContainer);

		if (stage.IsWaitingActiveOrPost()) 
		{
			stage.LoadUiPanelInto(stageContainer.gameObject);
		}
		else if (declarePrefab)
		{
			NGUITools.AddChild(stageContainer.gameObject, declarePrefab);
		}
	}

	private void OnDestroy() 
	{
		SetStageHandler(null);
	}
}
