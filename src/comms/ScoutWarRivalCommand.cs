/*
 * Fetches a war rival's base by clide and contest node and opens it in visit mode.
 * StartVisitCoroutine stores the arguments on a new command and runs GetAndVisitCoroutine on the
 * session. That coroutine starts the request and shows a transition lock, then waits one frame at
 * a time until the result finishes. When offline, it either visits the player's own layout under
 * mocked comms or shows the offline dialog. When a player comes back, it visits that player's
 * layout. In any other case it shows a failure dialog whose close calls ExitOverride.
 */
using System;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;
using UnityEngine;
using System.Collections;

namespace comms
{
	public class ScoutWarRivalCommand : WolfServiceCommand
	{
		public string clide;
		public string nodeId;
		public bool canHaveUpgradingState;
		/// <summary>
		/// The optional exit callback is passed to the visit setup, and it is also run when the
		/// failure dialog closes.
		/// </summary>
		private Action ExitOverride;

		public ScoutWarRivalCommand() : base()
		{
		}

		protected override void Execute(WolfServiceReq req)
		{
			req.scoutWarRival = new ReqScoutWarRival();
			req.scoutWarRival.clide = clide;
			req.scoutWarRival.contestNodeId = nodeId;
		}

		/// <summary>
		/// The returned Coroutine lets the caller wait for the whole fetch-and-visit sequence.
		/// </summary>
		public static Coroutine StartVisitCoroutine(string clide, string nodeId, Action exitOverride = null, bool canHaveUpgradingState = true)
		{
			ScoutWarRivalCommand command = new ScoutWarRivalCommand();
			command.clide = clide;
			command.nodeId = nodeId;
			command.ExitOverride = exitOverride;
			command.canHaveUpgradingState = canHaveUpgradingState;
			return Session.Instance.StartCoroutine(command.GetAndVisitCoroutine());
		}

		protected IEnumerator GetAndVisitCoroutine()
		{
			WolfServiceResult result = new WolfServiceResult();
			Session.Instance.StartCoroutine(this.Execute(result));

			Transition.Lock transition = Transition.Show();
			// Each pass yields a single frame, so the transition stays visible until the request
			// reports it has finished.
			while (!result.Finished)
			{
				yield return null;
			}

			// The scout response is read null-safely, so a missing response falls through to the
			// failure dialog unless the result was offline.
			var scoutResp = result.Response == null ? null : result.Response.scoutWarRival;

			if (result.Offline)
			{
				if (DeviceSettings.MockedComms)
				{
					UserProfile profile = UserProfile.Current;
					// The mocked visit uses the current player's own layout and profile, because
					// there is no server data.
					VisitWorldSetup setup = new VisitWorldSetup(profile.World.Setup.Layout, profile);
					setup.ExitOverride = ExitOverride;
					setup.CanHaveUpgradingState = this.canHaveUpgradingState;

					Session.Instance.Scenes.GoToWorldSetup(setup);
				}
				else
				{
					OfflineUtils.ShowOfflineDialog();
				}
			}
			else if (scoutResp != null && scoutResp.player != null)
			{
				var profile = new PlayerProfile();
				profile.PopulateFromTO(scoutResp.player, false, true);

				// The visited layout comes from the rival's returned player data, and the profile
				// built from it is shown alongside.
				VisitWorldSetup setup = new VisitWorldSetup(scoutResp.player.villageLayout, profile);
				setup.ExitOverride = ExitOverride;
				setup.CanHaveUpgradingState = this.canHaveUpgradingState;
				Session.Instance.Scenes.GoToWorldSetup(setup);
			}
			else
			{
				var dialog = BasicDialog.Show(new BasicDialog.DialogData()
				    {
				        Headline = Lang.Tran("visitwarnode-fail-headline", "Failed to scout"),
				        Title = Lang.Tran("visitwarnode-fail-title", "Failed to scout"),
				        Body = Lang.Tran("visitwarnode-fail-body", "Unable to scout base"),
				    });
				// The exit callback runs only after the player closes the failure dialog, and only
				// if one was given.
				dialog.Closed += (obj) =>
				{
					if (ExitOverride != null)
					{
						ExitOverride();
					}
				};
			}

			// The transition lock is released after each of the three branches.
			transition.Release();
		}
	}
}
