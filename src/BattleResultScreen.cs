/*
 * Runs the end-of-battle dialog for the world handed to Show, which assigns World right after
 * adding the prefab, so World is set by the time Unity calls Start. Start pauses the world,
 * restores the view's tick rate and finds the BattleDirector. It then turns on the one result
 * section matching the battle type and disables replay where it is not allowed. Finally it stops
 * the music, posts an outcome sound and, on a user win, tries the rate-game prompt. Replay, Home
 * and Repeat buttons then rebuild a world setup or end the session through the director and the
 * world's setup.
 */
using System;
using UnityEngine;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;


	public class BattleResultScreen : BaseDialog
	{
		/// These sections are always enabled on the battle result screen
		[SerializeField]
		private BattleResultSection alwaysSection;
		
		/// All sections of the BattleResultsScreen. One of these is set active based 
		/// on which BattleType is selected
		[SerializeField]
		private BattleResultSection[] battleTypeSections;
		
		[SerializeField]
		private GameObject ButtonsHolder;
	
		[SerializeField]
		private ButtonSymbol replayButton;
	
		[SerializeField]
		private ButtonSymbol restartButton;
		
		
		private TileWorld World;
		private BattleDirector director;
		
		protected override void Start()
		{
			base.Start();
			
			// With no World, none of the battle setup runs; only the restart button is hidden.
			if (World != null) {
				World.Paused = true;
				
				if (WorldView.Current) {
					WorldView.Current.RevertTickRate();
				}
				
				director = World.FindComponent<BattleDirector>();

				SetupProperSections();
				if (World.Setup is CampaignWorldSetup && replayButton) {
					replayButton.Disable();
				}
				
				Sound.StopMusic();

				// Replay is also disabled when a session profile exists and the "tutorialfinished"
				// switch lookup returns null.
				if (Session.Exists && Session.Instance.Profile != null &&
					Config.Shared.GetPlayerSwitcheById("tutorialfinished") == null && 
					replayButton)
				{
					replayButton.Disable();
				}

				// Retreat is the default sound. A user or ally win gives victory, and a non-win
				// counts as lost unless the user retreated. Example: a loss after retreating keeps
				// "battle_retreat".
				string soundEvent = "battle_retreat";
				if(director.DidUserOrAllyWin()) {
					soundEvent = "battle_victory";
				}
				else if(!director.UserRetreated) {
					soundEvent = "battle_lost";
				}
					
				FactionUtils.PostSoundEvent(soundEvent, true);
				
				if(director.UserWon) {
					TryShowRateGamePrompt();
					TryAskForPushNotification();
				}
			}

			// The restart button is hidden whether or not a world was given.
			if(restartButton != null)
			{
				restartButton.gameObject.SetActive(false);
			}
		}

		public void BackgroundTapped () {
			Debug.Log("skipping");
		}
		
		/// enables the battleSection that is of a proper battleType
		/// returns the that type section
		private BattleResultSection SetupProperSections()
		{
			// Only the first non-null section whose type matches the director's battle type is
			// activated; later sections of the same type, and all others, are deactivated. Returns
			// the active section, or null when none match.
			BattleResultSection goodSection = null;
			
			foreach (BattleResultSection section in battleTypeSections) {
				if (section) {
					bool active =
					(goodSection == null) &&
					(section.battleType == BattleResultSection.GetBattleType(director));
					
					section.gameObject.SetActive(active);
					
					if(active) {
						goodSection = section;
					}
				}
			}
			
			return goodSection;
		}
		
		public void ReplayClicked () {
			// A defending user gets the battle log dialog instead of a replay.
			if(director.UserOnDefense)
			{
				BattleLogDialog.Show(true);
			}
			else
			{
				Replay();
			}
		}
		
		private void Replay () {
			var finalWorld = World;
			
			// Without an InputRecorder on the world nothing happens. Otherwise the recorded input
			// and the defender's troop levels, when present, seed a new ReplayWorldSetup on the
			// same layout.
			var inputRecorder = World.FindComponent<InputRecorder>();
			if(inputRecorder != null) {
				var result = new BattleResultTO();
				inputRecorder.PopulateToTO(result);
				
				TroopLevelsTO defenderTroopLevels = null;
				if(World.Setup.Defender != null && World.Setup.Defender.Profile != null && World.Setup.Defender.Profile.Troops != null) {
					defenderTroopLevels = World.Setup.Defender.Profile.Troops.PopulateToTroopTO();
				}
				
				var setup = new ReplayWorldSetup(World.Setup.Layout, result, defenderTroopLevels);
				
				// Replaying a replay copies the old replay's settings across. A fresh replay
				// instead gets a cancel handler that makes this world primary again and reopens
				// this screen for it.
				if((World.Setup is ReplayWorldSetup)) {
					(World.Setup as ReplayWorldSetup).CopyTo(setup);
				}
				else {
					setup.CancelledReplayOverride = () => {
						TileWorld.Primary = World;
						Show(finalWorld);
					};
				}
				
				Session.Instance.Scenes.GoToWorldSetup(setup);
			}
		}
		
		public void HomeClicked () {
			GoHome();
		}
		
		private void GoHome () {
			// The session is ended before the dialog destroys itself.
			World.WorldSession.OnEndOfSession();
			
			Destroy(gameObject);
		}
		
		private void TryShowRateGamePrompt () {
			RateGameDialog.ConsiderShowing(director);
		}
		
		public override void CloseFromEscKey () {
		}
		
		public static void Show(TileWorld world) {
			// The prefab comes from the UI config's battleResult entry via the loader's fallback
			// lookup.
			GameObject prefab = ResourceLoader.Instance.LoadWithFallback(config => config.uiConfig.battleResult) as GameObject;
			var screen = RootUI.AddDialogPrefab<BattleResultScreen>(prefab);
			screen.World = world;
		}
		
		public static void TryAskForPushNotification() {
		}

		private static void ShowAskForPushNotification(CanvasHud hud) {
			PushNotificationUtils.FirstTimeAskForPushNotification();
		}

		public void RepeatClicked()
		{
			// Repeat reuses the exact setup of the finished battle rather than building a replay.
			Session.Instance.Scenes.GoToWorldSetup(World.Setup);
		}
	}
