/*
 * Fetches another player's data by clide and, when that succeeds, switches the scene to a visit of
 * their world. StartVisitCoroutine configures the command and runs GetAndVisitCoroutine on the
 * session. That coroutine starts the network call as a separate coroutine and polls its result
 * every frame while a transition is shown. The outcome decides whether to visit, show the offline
 * dialog or do nothing, and the transition is released afterwards.
 */
using System;
using System.Collections;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;
using UnityEngine;

namespace comms {

	public class GetPlayerCommand : WolfServiceCommand {

		public string clide;
        public bool canHaveUpgradingState;

        /// <summary>
        /// Passed on to the visit setup so that leaving the visit can run caller-supplied
        /// behaviour. It is null when the caller gives none.
        /// </summary>
        private Action ExitOverride;

		public GetPlayerCommand() : base() {
		}

		protected override void Execute(WolfServiceReq req) {
			req.visitPlayer = new ReqVisitPlayer() { clide = clide };
		}
		
		/**
		 * Starts a coroutine for retrieving a playerTo using a player command, and diving into their base if successful.
		 * This is the preferred way of visiting other players!!!
		**/
		public static Coroutine StartVisitCoroutine(string clide, Action exitOverride = null, bool canHaveUpgradingState = true) {
			var cmd = new GetPlayerCommand() { clide = clide };
            cmd.ExitOverride = exitOverride;
            cmd.canHaveUpgradingState = canHaveUpgradingState;
			return Session.Instance.StartCoroutine(cmd.GetAndVisitCoroutine());
		}

		protected IEnumerator GetAndVisitCoroutine() {
            if (SideBar.Current != null) {
                SideBar.Current.Close();
            }

			var result = new WolfServiceResult();
			Session.Instance.StartCoroutine(Execute(result));
			var transition = Transition.Show();
			while (!result.Finished) {
				yield return null;
			}

			var resp = result.Response == null ? null : result.Response.visitPlayer;

			// When offline with mocked comms, the flow visits the current user's own layout
			// instead, so it still runs without a server.
			if (result.Offline) {
				if (DeviceSettings.MockedComms) {
					var profile = UserProfile.Current;
                    var setup = new VisitWorldSetup(profile.World.Setup.Layout, profile);
                    setup.ExitOverride = ExitOverride;
                    setup.CanHaveUpgradingState = canHaveUpgradingState;
					Session.Instance.Scenes.GoToWorldSetup(setup);
				} else {
					OfflineUtils.ShowOfflineDialog();
				}
				
			} else if (resp != null && resp.player != null) {
				// A response without a player skips navigation, and the coroutine only releases
				// the transition.
				var profile = new PlayerProfile();
				profile.PopulateFromTO(resp.player);
                var setup = new VisitWorldSetup(resp.player.villageLayout, profile);
                setup.ExitOverride = ExitOverride;
                setup.CanHaveUpgradingState = canHaveUpgradingState;
				Session.Instance.Scenes.GoToWorldSetup(setup);
			}

			transition.Release();
		}
	}
} 
