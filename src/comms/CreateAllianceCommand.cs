/*
 * Creates an alliance on the server, then mirrors it in the local session. StartCoroutine runs
 * CreateAllianceCoroutine, which waits for the request. While the request is built, Execute
 * charges the creation cost. Afterwards SetAllianceData either builds the local alliance with the
 * player as creator and applies the chosen info and flag, or reports an offline or RPC failure.
 * Follow-up settings commands are queued only on success.
 */
using System;
using System.Collections;
using UnityEngine;
using com.torvinex.wolf;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;
using com.torvinex.wolf.config;

namespace comms
{
	public class CreateAllianceCommand:WolfServiceCommand
	{
		private String allianceName;
		private String MessageOfTheDay;
		private String Motto;
		private AllianceTO.AllianceType Type;
		private AllianceFlag Flag;

		public static Coroutine StartCoroutine(String allianceName, string messageOfTheDay, string motto, AllianceTO.AllianceType type, AllianceFlag flag)
		{
			var command = new CreateAllianceCommand();
			command.allianceName = allianceName;
			command.MessageOfTheDay = messageOfTheDay;
			command.Motto = motto;
			command.Type = type;
			command.Flag = flag;
			return Session.Instance.StartCoroutine( command.CreateAllianceCoroutine() );
		}

		protected override void Execute(WolfServiceReq req)
		{
			req.createAlliance = new ReqCreateAlliance();
			req.createAlliance.name = allianceName;

			var profile = Session.Instance.Profile;
			// The creation cost is spent locally when the request is built, before the server has
			// answered.
			profile.Resources.Spend(Config.Shared.globals.allianceCreateCost);
		}

		private IEnumerator CreateAllianceCoroutine()
		{
			var result = new WolfServiceResult();
			// Execute(result) gives an IEnumerator that only ends once the call has completed, so
			// the response can be read on the next lines.
			yield return Session.Instance.StartCoroutine(Execute(result));

			CreateAllianceDialog.PlayerCanJoinAlliance();

			// A missing response and a response without a createAlliance part both yield null,
			// which SetAllianceData treats as failure.
			RespCreateAlliance createdAlliance = (result.Response == null) ? null : result.Response.createAlliance;
			if( DeviceSettings.MockedComms )
			{
				createdAlliance = new RespCreateAlliance();
				// With mocked comms, a fake id is made up; Random.Range with ints leaves out the
				// upper bound, so ids run from 1 to 99999.
				createdAlliance.allianceId = UnityEngine.Random.Range(1, 100000).ToString();
			}

			SetAllianceData(result, createdAlliance);
		}

		private void SetAllianceData(WolfServiceResult result, RespCreateAlliance createdAlliance)
		{
			if (createdAlliance != null)
			{
				// Update local profile.
				var profile = Session.Instance.Profile;

				// Create a local Alliance object and add ourselves to it.
				var alliance = Session.Instance.Alliances.GetOrCreate(createdAlliance.alliance == null ? createdAlliance.allianceId : createdAlliance.alliance.id, allianceName);

				if (createdAlliance.alliance != null)
				{ 
					alliance.PopulateFromTO(createdAlliance.alliance);
				}

				// The profile is added as creator unless it already belongs to this same alliance
				// object, so a repeat call does not add it twice.
				if (profile.Alliance == null || profile.Alliance != alliance)
				{
					alliance.Members.Add(profile, AllianceUtils.GetCreatorRole());
				}

				Analytics.TrackFBEvent( "CreatedAlliance", null, null );
				
				Analytics.TrackEvent("alliance.create", new System.Collections.Generic.Dictionary<string, string>()
				{
					{ "alliance_id", alliance.Id },
					{ "alliance_name", alliance.Name }
				});

				alliance.Info.MotD = MessageOfTheDay;
				alliance.Info.MotdDate = ServerTime.Instance.GetCurrentTime();
				alliance.Info.Motto = Motto;
				alliance.Info.Type = Type;
				alliance.Info.SetFlag(Flag);

				UpdateAllianceSettings();
			}
			else
			{
				// An offline result shows the offline dialog; any other failure is raised as an
				// RPC error incident.
				if (result.Offline)
				{
					OfflineUtils.ShowOfflineDialog();
				}
				else
				{
					App.Instance.Errors.Throw( new ErrorIncident( ErrorCodes.RpcError, null, "Failed to create alliance" ) );
				}
			}
		}

		private void UpdateAllianceSettings()
		{
			// The settings command is queued before the flag command; the flag is queued only when
			// the profile is allowed to change it.
			UpdateAllianceSettingsCommand.CreateAndEnqueue();

			// Set Flag
			if (Session.Instance.Profile.CanChangeAllianceFlag())
			{
				SetAllianceFlagCommand.CreateAndEnqueue(Flag);
			}
		}
	}
}
