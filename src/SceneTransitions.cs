using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Moves the session between worlds and screens. A world setup is built into a TileWorld that
/// becomes the primary world; the world view is loaded for it behind a transition, with the world
/// session's hooks run before and after, and the departure and arrival of the views in between.
/// </summary>
public class SceneTransitions : MonoBehaviour
{
	private readonly SceneFlightPlan flightPlan = new SceneFlightPlan();
	private Coroutine travel;
	private bool travelling;

	/// <summary>
	/// True while a world change runs or any transition overlay is still up.
	/// </summary>
	public bool TravellingOrTransitioning
	{
		get { return travelling || Transition.Transitioning; }
	}

	public bool AtBattle()
	{
		var world = TileWorld.Primary;
		return world != null && world.Setup != null && !world.Setup.IsPeaceful;
	}

	public bool AtHomeLand()
	{
		return Session.HasProfile && TileWorld.Primary != null && TileWorld.Primary == Session.Instance.Profile.World;
	}

	/// <summary>
	/// Builds the world the setup names and goes to it.
	/// </summary>
	public Coroutine GoToWorldSetup(WorldSetup setup, Transition.Lock transition = null, Action onArrived = null)
	{
		Logger.InfoCh("scenes", "GoToWorldSetup " + setup.GetType().Name);
		return GoToWorld(new TileWorld(setup), transition, onArrived);
	}

	/// <summary>
	/// A change already under way is stopped; the new one takes its place.
	/// </summary>
	public Coroutine GoToWorld(TileWorld world, Transition.Lock transition, Action onArrived)
	{
		if (travel != null)
		{
			StopCoroutine(travel);
		}
		travel = StartCoroutine(GoToWorldTask(world, transition, onArrived));
		return travel;
	}

	public Coroutine GoToHomeWorld(Action onArrived = null)
	{
		return GoToWorld(Session.Instance.Profile.World, null, onArrived);
	}

	/// <summary>
	/// A defence the player has not seen yet is replayed first; the replay returns home when done.
	/// </summary>
	public Coroutine GoToHomeOrLastAttack()
	{
		var lastDefence = Session.Instance.Profile.Records.TryGetAutoReplayableDefence();
		if (lastDefence != null)
		{
			return comms.ReplayAttackCommand.StartUserBeingAttacked(lastDefence);
		}
		return GoToHomeWorld();
	}

	public void GoToWorldMap()
	{
		flightPlan.SwitchDestination(SceneType.WorldMap);
		BattleSelectDialog.Show();
	}

	/// <summary>
	/// The battle menu opens over the finished battle; closing it takes the player home.
	/// </summary>
	public void GoToBattleSelectScreenFromBattle(bool fromCampaign)
	{
		flightPlan.SwitchDestination(SceneType.WorldMap);
		BattleSelectDialog.Show(!fromCampaign, fromCampaign);
	}

	public void GoToRaidScreenFromBattle()
	{
		flightPlan.SwitchDestination(SceneType.WarMap);
		Session.Instance.Contests.War.ShowMainDialog();
	}

	public void GoToAllianceMenu()
	{
		flightPlan.SwitchDestination(SceneType.AllianceMap);
		AllianceHubDialog.Show(Session.Instance.MyAlliance);
	}

	public void GoToTeamScreen()
	{
		flightPlan.SwitchDestination(SceneType.UiScene);
		TroopSelectorDialog.ShowTeamScreen();
	}

	public void ShowSpaceBridgeDialog(bool withShop)
	{
		StartCoroutine(ShowSpaceBridgeDialogTask(withShop));
	}

	private IEnumerator ShowSpaceBridgeDialogTask(bool withShop)
	{
		var transition = Transition.Show(TransitionType.UiScene);
		yield return SpaceBridgeDialog.Preload((overall, bundle, message) => Transition.SetProgress(overall));
		transition.Release();

		flightPlan.SwitchDestination(SceneType.UiScene);
		RootUI.LoadShowDialog<SpaceBridgeDialog>(c => c.uiConfig.spaceBridgeDialog);
		if (withShop)
		{
			SpaceBridgeDialog.ShowChestShop();
		}
	}

	public void StopForDestroy()
	{
		StopAllCoroutines();
		travel = null;
		travelling = false;
	}

	private IEnumerator GoToWorldTask(TileWorld world, Transition.Lock transition, Action onArrived)
	{
		travelling = true;

		if (transition == null)
		{
			transition = Transition.Show(world.Setup.IsPeaceful ? TransitionType.Wolf : TransitionType.Battle);
		}
		Transition.SetText(world.Setup.GetLoadingString());

		flightPlan.SwitchDestination(SceneType.TileWorld);
		flightPlan.To.World = world;

		// The view being left runs its departure while it still shows the old world.
		var leaving = WorldView.Current;
		if (leaving && leaving.Visible && leaving.World != null)
		{
			yield return StartCoroutine(leaving.OnViewDeparture(flightPlan));
		}

		TileWorld.Primary = world;

		yield return StartCoroutine(world.WorldSession.OnBeforeWorldViewLoaded());
		yield return StartCoroutine(WorldView.PreLoadBundlesTask(world, (overall, bundle, message) => Transition.SetProgress(overall)));

		WorldView.LoadWorldView();
		var view = WorldView.Current;
		if (!view || view.World != world)
		{
			Logger.WarnCh("scenes", "No world view could be loaded for " + world.Setup.GetType().Name);
			transition.Release();
			travelling = false;
			yield break;
		}

		while (!WorldView.IsReady())
		{
			yield return null;
		}

		yield return StartCoroutine(world.WorldSession.OnAfterWorldViewLoaded(view));

		transition.Release();
		travelling = false;

		yield return StartCoroutine(view.OnViewArrival(flightPlan));

		if (onArrived != null)
		{
			onArrived();
		}
	}
}
