/*
 * Runs the canvas world session: on load it hides the canvas HUD and, after a delay, starts
 * downloading auto-download bundles; on arrival it runs a camera intro and then shows the HUD
 * again. On departure it launches any shuttles, staggered in time, or, if none launch, zooms out
 * and hides the HUD instead. The HUD is hidden on load and shown by the intro sequence, so the two
 * depend on each other to leave it visible.
 */
using System.Collections;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using UnityEngine;

public class CanvasWorldSession : WorldSessionTyped<CampaignWorldSetup>
{

	private bool seenOnce = false;
	/// <summary>
	/// Keeps the bundle download from starting twice within the same session instance.
	/// </summary>
	private bool startedLoadingAutoDownloadBundles = false;

	public CanvasWorldSession()
	{
	}

	public override IEnumerator OnAfterWorldViewLoaded(WorldView worldView)
	{
		worldView.HudUi = CanvasHud.Load();
		worldView.HudUi.SetVisible(false, false);

		if (Session.Exists)
		{
			// Runs on the Session object rather than on the world view, so it is not bound to the
			// world view's coroutines.
			Session.Instance.StartCoroutine(LoadAutoDownloadBundles());
		}
		yield break;
	}

	private IEnumerator LoadAutoDownloadBundles()
	{
		// Waits 1.5 seconds and then checks again that the session still exists before starting
		// the download.
		yield return new WaitForSeconds(1.5f);
		if (Session.Exists && !startedLoadingAutoDownloadBundles)
		{
			startedLoadingAutoDownloadBundles = true;
			// Progress is ignored; download errors are only logged as warnings on the "asset"
			// channel.
			ResourceLoader.Instance.LoadAutoDownloadBundles(
			(float progress) =>
				{
				},
			(string errorStr) =>
				{
					Logger.WarnCh("asset", "Error downloading auto bundles: ", errorStr);
				}
				);
		}
	}

	public override IEnumerator OnWorldViewArrival(WorldView worldView, SceneFlightPlan flightPlan)
	{
		if (DeviceSettings.LanguageChanged)
		{
			SettingsDialog.ShowLanguageTab();
			// Clears the flag after opening the language tab, so the tab appears only once for
			// each language change.
			DeviceSettings.LanguageChanged = false;
		}
		// The intro is started but not awaited, so arrival finishes at once while the intro keeps
		// running on the world view.
		worldView.StartCoroutine( CanvasIntroSequence(worldView) );
		yield break;

	}

	private IEnumerator CanvasIntroSequence( WorldView worldView )
	{
		TileEntity castle = World.DefensiveOwner.Castle;
		
		if ( castle != null && worldView )
		{
			// Until the tutorial is finished, the battle intro camera settings are used in place
			// of the canvas intro.
			if ( ! Session.Instance.Profile.Info.HasSwitch("tutorialfinished") )
			{
				IsoCamera cam = worldView.Camera;
				Vector3 pos = castle.CenterPosition;

				if ( GameFeatures.Instance.Camera_BattleUseOffsets )
				{
					pos = new Vector2( World.Setup.Width - GameFeatures.Instance.Camera_BattleIntroOffsetFromBottom, 
									   GameFeatures.Instance.Camera_BattleIntroOffsetFromBottom );
				}

				cam.CameraHeight = Mathf.Lerp( cam.minZoom, cam.maxZoom, GameFeatures.Instance.Camera_BattleIntroStartZoom );
				float targetZoom = Mathf.Lerp( cam.minZoom, cam.maxZoom, GameFeatures.Instance.Camera_BattleIntroEndZoom );
				cam.AnimateCameraHeight( targetZoom, GameFeatures.Instance.Camera_BattleZoomSpeed, null );
				cam.HardPanToPosition( pos.x, pos.y, 0f, null );
			}
			else
			{
				IsoCamera cam = worldView.Camera;
				Vector3 pos = castle.CenterPosition;

				// First set the camera to the correct position..
				float targetZoom = Mathf.Lerp( cam.maxZoom, cam.minZoom, 0.8f );
				
				cam.AnimateCameraHeight( targetZoom, 0f, null );				
				// Calling JumpToSmoothPos after both the zoom and the pan snaps the camera to each
				// target at once, so StartCanvasIntro begins from a settled position.
				cam.JumpToSmoothPos();
				cam.HardPanToPosition( pos.x, pos.y, 0f, null ); 
				cam.JumpToSmoothPos();

				cam.StartCanvasIntro( castle );
			}
		}

		// The HUD is shown again 1.5 seconds after the intro starts, whichever camera branch ran.
		yield return new WaitForSeconds( 1.5f );

		if ( worldView.HudUi )
		{
			worldView.HudUi.SetVisible(true, true);
		}

		seenOnce = true;
	}

	public override IEnumerator OnWorldViewDepature(WorldView worldView, SceneFlightPlan flightPlan)
	{

		// While a dialog is open, departure does nothing: no shuttles launch, the camera does not
		// zoom and the HUD is not hidden.
		if ( RootUI.Instance.HasDialog )
		{
			yield break;
		}

		bool runDefault = true;

		if (GameFeatures.Instance.CanvasShuttles_BattleDeparture && worldView.ShuttleShouldDepart)
		{
			/// find all shuttles in the (void) world and
			/// send them to war
			List<TileEntity> shuttles =
				worldView.World.Entities.Entities.FindAll( (TileEntity e) =>
				{
					return e.ShuttleTemplate != null;
				});

			if (shuttles != null)
			{
				float holdTime = 0.5f;
				if (World.Setup.CanvasLayout.homeCanvasBattlePath != null)
				{
					// The hold time lasts until just before the battle path ends; for a path
					// duration of 2.0 this starts at 1.75.
					holdTime = World.Setup.CanvasLayout.homeCanvasBattlePath.duration - 0.25f;
				}

				if (worldView.HudUi)
				{
					// turn hud off!
					worldView.HudUi.SetVisible(false, true);
				}

				CanvasTroopController canvasTroopController = null;
				ShuttleNavigation nav = null;
				foreach (TileEntity shuttle in shuttles)
				{
					nav = shuttle.FindComponent<ShuttleNavigation>();
					nav.SetState( ShuttleNavigation.State.LeavingForBattle );

					if (canvasTroopController == null)
					{
						// The troop controller is looked up once and given only the first
						// shuttle's navigation.
						canvasTroopController = worldView.World.FindComponent<CanvasTroopController>();

						// dirty trick to allow flight
						canvasTroopController.HandleShuttleLaunch(nav);
					}

					yield return new WaitForSeconds(0.25f);
					// Each shuttle adds a 0.25 second stagger, which is taken off the remaining
					// hold; three shuttles turn 1.75 into 1.0.
					holdTime -= 0.25f;
				}

				// nav is still null only when the list was empty, so the default zoom-out is
				// skipped once at least one shuttle has launched.
				if (nav != null)
				{
					// only run the default behavior if nothing was launched!
					runDefault = false;
					yield return new WaitForSeconds(holdTime);
				}
			}
		}

		if (runDefault)
		{
			IsoCamera cam = worldView.Camera;
			// Zooms to a point 10% of the way from maxZoom toward minZoom over 1.5 seconds; with
			// max 30 and min 10 this is 28.
			float targetZoom = Mathf.Lerp( cam.maxZoom, cam.minZoom, 0.1f);
			worldView.Camera.AnimateCameraHeight(targetZoom, 1.5f, null);

			if ( worldView.HudUi )
			{
				worldView.HudUi.SetVisible(false, true);
				yield return new WaitForSeconds( 0.25f );
			}
		}
	}
}
