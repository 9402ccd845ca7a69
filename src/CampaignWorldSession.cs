/*
 * Runs a campaign battle session: it picks the loading flow, plays a camera intro over the
 * defending castle, closes the intro screen, and decides where the player goes when the session
 * ends. A restored battle is paused behind a resume dialog until the dialog closes, and only then
 * does the base arrival logic run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using comms;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

public class CampaignWorldSession : WorldSessionTyped<CampaignWorldSetup>
{
	public CampaignWorldSession()
	{
	}

	public override IEnumerator OnBeforeWorldViewLoaded()
	{
		SideBar.Remove();
		// The battle loading task is used only when the defender exists and has a non-empty name;
		// otherwise the base loading flow runs.
		if (TypedSetup.Defender != null && !string.IsNullOrEmpty(TypedSetup.Defender.Name))
		{
			return BeforeBattleViewLoadedTask();
		}
		return base.OnBeforeWorldViewLoaded();
	}

	public override IEnumerator OnAfterWorldViewLoaded(WorldView worldView)
	{
		TileEntity castle = World.DefensiveOwner.Castle;
		WorldView view = WorldView.Current;
		if ( castle != null && view )
		{
			IsoCamera cam = view.Camera;
			Vector3 pos = castle.CenterPosition;

			// With offsets enabled, the castle centre is replaced by a fixed point: for a world
			// width of 40 and an offset of 8 this gives (32, 8), with z set to 0.
			if ( GameFeatures.Instance.Camera_CampaignUseOffsets )
			{
				pos = new Vector2( World.Setup.Width - GameFeatures.Instance.Camera_CampaignIntroOffsetFromBottom,
								   GameFeatures.Instance.Camera_CampaignIntroOffsetFromBottom );
			}

			// The start and end zoom values are fractions between minZoom and maxZoom; with min
			// 10, max 30 and a fraction of 0.5 the height is 20.
			cam.CameraHeight = Mathf.Lerp( cam.minZoom, cam.maxZoom, GameFeatures.Instance.Camera_CampaignIntroStartZoom );
			float targetZoom = Mathf.Lerp( cam.minZoom, cam.maxZoom, GameFeatures.Instance.Camera_CampaignIntroEndZoom );
			cam.AnimateCameraHeight( targetZoom, GameFeatures.Instance.Camera_CampaignZoomSpeed, null );
			// The camera pans straight to the point with a duration of 0, while the zoom animates
			// at the configured speed.
			cam.HardPanToPosition( pos.x, pos.y, 0f, null );
		}

		yield return new WaitForSeconds( 1f );

		if (TypedSetup.Campaign.simulateBattle)
		{
			World.DisplayBridge.SetHud(HudType.Battle, true, false);
		}

		if (introScreen)
		{
			float timeSinceIntro = Time.realtimeSinceStartup - introShownTime;
			// The elapsed time starts from real time but grows by Time.deltaTime, and the loop
			// ends as soon as the player skips the screen or the minimum display time is reached.
			while( ( !introScreen.Skipped ) && ( timeSinceIntro < introScreen.MinimumDisplayTime ) )
			{
				timeSinceIntro += Time.deltaTime;
				yield return null;
			}
			introScreen.FadeOut();
		}

		yield return new WaitForSeconds( 0.1f );
	}

	public override void OnEndOfSession()
	{
		if (ShouldReturnToBattleSelect())
		{
			Session.Instance.Scenes.GoToBattleSelectScreenFromBattle(true);
		}
		else
		{
			base.OnEndOfSession();
		}
	}

	/// <summary>
	/// Returns true only when the feature flag is on, the "tutorialfinished" switch is set, a
	/// player node exists, and that node's group is either missing or not yet complete.
	/// </summary>
	private bool ShouldReturnToBattleSelect()
	{
		if (!ClientFeatureFlags.IsFeatureEnabled(ClientFeatureFlags.ClientFeatureType.BattleMenuAfterBattle))
		{
			return false;
		}

		if ( ! Session.Instance.Profile.Info.HasSwitch("tutorialfinished") )
		{
			return false;
		} 

		if (TypedSetup.PlayerNode == null)
		{
			return false;
		}

		PlayerCampaignGroup group = TypedSetup.PlayerNode.Group;
		if (group != null && group.IsComplete())
		{
			return false;
		}

		return true;
	}


	public override IEnumerator OnWorldViewArrival( WorldView worldView, SceneFlightPlan flightPlan )
	{
		// For a restored battle, the resume dialog sequence runs to the end before the base
		// arrival logic starts.
		if (TypedSetup.IsRestoredBattle)
		{
			yield return worldView.StartCoroutine( RestoreDialogSeq(worldView) );
		}
		yield return base.OnWorldViewArrival( worldView, flightPlan );
	}
	
	
	private IEnumerator RestoreDialogSeq(WorldView worldView)
	{
		// Waits one frame before pausing, then keeps the world paused until the dialog is gone or
		// reports that it is closed.
		yield return null;
		World.Paused = true;
		BaseDialog dialog = ResumeBattleDialog.Show();
		while( dialog != null  && ( ! dialog.IsClosed ) )
		{
			yield return null;
		}
		World.Paused = false;
	}


	
}
