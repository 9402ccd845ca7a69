/*
 * In-battle HUD for watching replays. Show and ShowAttackedReplay add one of two prefabs from the
 * UI config. Start fills the labels from the director's attacker and defender, turns on camera
 * tracking in the world's InputProcessor and subscribes TrackCamera to camera drag and zoom, so
 * any manual drag switches to a free camera. The tracking button toggles tracking back.
 * RetreatBattle leaves through the replay setup's cancel override when one is set, else goes home
 * or to the last attack.
 */
using System.Collections.Generic;
using comms;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using UnityEngine;
using System;

public class ReplayHud : BaseBattleHud
{
	[SerializeField]
	private UILabel playersLbl;
	[SerializeField]
	private UILabel nameLbl;
	[SerializeField]
	private UILabel allianceLbl;
	[SerializeField]
	private EmblemSymbol emblem;
	[SerializeField]
	private UILabel DefenceAgeLabel;

	[SerializeField]
	private ButtonSymbol cameraTrackingButton;
	[SerializeField]
	private ButtonSymbol shareButton;

	private InputProcessor inputProcessor;

	public static ReplayHud Show()
	{
		var prefab = ResourceLoader.Instance.Load(Config.Shared.uiConfig.replayHud) as GameObject;
		var result = RootUI.AddPrefab<ReplayHud>(prefab);
		return result;
	}

	public static ReplayHud ShowAttackedReplay()
	{
		var prefab = ResourceLoader.Instance.Load(Config.Shared.uiConfig.replayAttackedHud) as GameObject;
		var result = RootUI.AddPrefab<ReplayHud>(prefab);
		return result;
	}

	/// <summary>
	/// For example, Name "Ana" with alliance "Wolves" gives the default "Ana of Wolves"; without an
	/// alliance the bare name is returned.
	/// </summary>
	private string GetPlayerName(WorldPlayerInfo player)
	{
		string name = player.Name;
		if (player.Alliance != null)
		{
			name = Lang.Tran(
				"name-of-alliance",
				new Dictionary<string, string>
				{
					{"Name", name},
					{"AllianceName", player.Alliance.Name}
				}, "[Name] of [AllianceName]");
		}
		return name;
	}

	protected override void Start()
	{
		base.Start();
		// Start expects both players to be set, since their names and alliances are read without
		// null checks.
		var attacker = Director.Setup.Attacker;
		var defender = Director.Setup.Defender;
		if (playersLbl)
		{
			playersLbl.text = Lang.Tran(
				"replay-players-info",
				new Dictionary<string, string>
				{
					{"AttackerName", GetPlayerName(attacker)},
					{"DefenderName", GetPlayerName(defender)},
				}, "[AttackerName] VS [DefenderName]");
		}

		PopulateUtil.Populate(nameLbl, attacker.Name);
		PopulateUtil.Populate(allianceLbl, attacker.Alliance == null ? string.Empty : attacker.Alliance.Name);

		// The tracking button shows only when the battleCameraTracking feature resolves true; it
		// defaults to false.
		GameObjectUtils.SetActiveIfExists(cameraTrackingButton, ConfigUtils.Resolve(Config.Shared.feature.battleCameraTracking, false));

		if (emblem)
		{
			if (attacker.Alliance != null)
			{
				emblem.Setup(attacker.Alliance);
			}
			else
			{
				emblem.gameObject.SetActive(false);
			}
		}

		inputProcessor = World.FindComponent<InputProcessor>();
		// Replays start with the camera following the action; the button text is updated after
		// inputProcessor is assigned because it reads that field.
		inputProcessor.TrackCamera = true;
		UpdateCameraTrackingButton();

		if (DefenceAgeLabel != null)
		{
			bool visible = false;
			var replaySetup = World.Setup as ReplayWorldSetup;
			if (replaySetup != null)
			{
				if (replaySetup.IsUserAttackedReplay)
				{
					visible = replaySetup.IsUserAttackedReplay;

					// The result timestamp is converted to local time, and its age is measured
					// against DateTime.Now for the "ago" label.
					var time = ServerTime.Instance.ServerToLocalTime((long)replaySetup.resultTo.timestamp);
					PopulateUtil.Populate(DefenceAgeLabel, Lang.Tran("battle-log-time-ago", "Time", DateUtils.CreateFriendlyTimeSpanString(DateTime.Now - time), "[Time] ago"));
				}
			}

			DefenceAgeLabel.gameObject.SetActive(visible);
		}

		if (shareButton)
		{
			ReplayWorldSetup replaySetup = World.Setup as ReplayWorldSetup;
			// The share handler is attached only when the replay can be shared; otherwise the
			// button is hidden.
			if (replaySetup != null && SendChatCommand.CanShareReplay(replaySetup.resultTo))
			{
				shareButton.OnClick += (button) =>
				{
					SendChatCommand.StartShareReplay(replaySetup.resultTo,
						(shared) =>
						{
							if (shared)
							{ // Hide the button.
								shareButton.gameObject.SetActive(false);
							}
						});
				};
			}
			else
			{
				shareButton.gameObject.SetActive(false);
			}
		}

		// Every drag or zoom of the world camera is passed to TrackCamera.
		WorldView.Current.Camera.OnDragOrZoomChange += TrackCamera;

		Analytics.TrackEvent("app.view", "app_funnel_page", "battle_replay");

		Sound.SwitchMusic(Sound.Music.Battle);
	}

	public void TrackCamera(bool dragOrZoom)
	{
		// Only a drag or zoom event turns tracking off, and only when it was on; nothing here
		// turns it back on.
		if (dragOrZoom)
		{
			if (inputProcessor.TrackCamera)
			{
				inputProcessor.TrackCamera = false;
				UpdateCameraTrackingButton();
			}
		}
	}

	public void CameraTrackingClicked()
	{
		// Called by the tracking button; it flips between auto and manual and relabels the button.
		inputProcessor.TrackCamera = !inputProcessor.TrackCamera;
		UpdateCameraTrackingButton();
	}

	private void UpdateCameraTrackingButton()
	{
		if (cameraTrackingButton)
		{
			string text = inputProcessor.TrackCamera ? Lang.Tran("replay-camera-track", "Auto") : Lang.Tran("replay-camera-free", "Manual");
			cameraTrackingButton.SetText(text);
		}
	}

	public override string GetExitText()
	{
		return Lang.Tran("question-exit-replay", "Exit Replay?");
	}

	public override string GetExitButtonText()
	{
		return Lang.Tran("button-exit-replay", "Exit");
	}

	public override void RetreatBattle()
	{
		var replaySetup = World.Setup as ReplayWorldSetup;
		if (replaySetup != null && replaySetup.CancelledReplayOverride != null)
		{
			// The world is paused before the override runs, so the replay stops while the override
			// takes over.
			World.Paused = true;
			replaySetup.CancelledReplayOverride();
		}
		else
		{
			Session.Instance.Scenes.GoToHomeOrLastAttack();
		}
	}
}
