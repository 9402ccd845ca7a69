/*
 * Builds the battle setup for a campaign level. The constructor gives the current profile to the
 * side the user plays and tags the enemy with the campaign id. When the user defends, it rebuilds
 * the layout from the buildings in the primary world. It rewrites the active shuttle's squad to
 * match the level's troop list. It then spreads whatever loot the node still holds across the
 * layout's buildings into Raidable. AttachWorldComponents hooks the battle director so that
 * payment is enqueued once at start and the campaign is saved at finish. Troop XP earned is scaled
 * by the node's multiplier.
 */
using System.Collections.Generic;
using System.Linq;
using comms;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using UnityEngine;

public class CampaignWorldSetup : BattleWorldSetup
{
	public CampaignLevel Campaign { get; private set; }

	public PlayerCampaignNode PlayerNode { get; private set; }

	/// <summary>
	/// Set from the constructor argument and flipped to true after the first payment, so a battle
	/// is paid for at most once per setup.
	/// </summary>
	private bool alreadyPaid = false;

	public CampaignWorldSetup(CampaignLevel campaign, PlayerCampaignNode playerNode = null, bool hasAlreadyPaid = false) :
		base(campaign.layout)
	{
		WorldSession = typeof (CampaignWorldSession);
		Campaign = campaign;
		PlayerNode = playerNode;

		Layout = campaign.layout;
		Triggers = campaign.triggers;
		alreadyPaid = hasAlreadyPaid;

        // The user's side gets the profile; the other side is the campaign opponent.
        WorldPlayerInfo campaignPlayer = campaign.userIsDefender ? Defender : Attacker;
        WorldPlayerInfo enemyPlayer = campaign.userIsDefender ? Attacker : Defender;
        
		campaignPlayer.SetProfile(Session.Instance.Profile);
		enemyPlayer.Clide = campaign.id;

		// This replaces the campaign layout assigned just above, so a defending user fights on
		// their own village.
		if (Campaign.userIsDefender)
		{
			Layout = MakeLayoutFromUserVillage();
		}

		// The campaign name is preferred, with the raw name as the translation fallback. The node
		// template's name is used only when the campaign has none.
		if (!string.IsNullOrEmpty(campaign.name))
		{
			enemyPlayer.Name = Lang.Tran(campaign.name, campaign.name);
		}
		else if (playerNode != null && !string.IsNullOrEmpty(playerNode.NodeTemplate.name))
		{
			enemyPlayer.Name = Lang.Tran(playerNode.NodeTemplate.name);
		}

		var party = campaign.troopList;
        UserProfile profile = Session.Instance.Profile;
        Shuttle = profile.Squads.GetActiveShuttle();
		if (party != null && party.Length > 0)
		{
            List<TroopTemplate> troops = profile.Troops.GetTroopsAvailableForBattle();
			if (troops == null || troops.Count == 0)
			{
				troops.Add(EntityConfigUtils.FindTroopByPathAndLevel(party.First(), 1));
			}
            List<TroopTemplate> troopsToUse = new List<TroopTemplate>();
			// For each entry in the level's troop list, takes the first available troop whose
			// upgrade path equals that entry or its rivalUpgradePath. Entries with no match add
			// nothing, so the saved squad can be shorter than the list. Its order follows the
			// list.
			foreach(var squad in party)
			{
                foreach (TroopTemplate troopTemplate in troops)
				{
					if(squad != null && troopTemplate != null && 
						(squad.rivalUpgradePath == troopTemplate.troopUpgradePath || 
							 troopTemplate.troopUpgradePath == squad ))
					{
						troopsToUse.Add(troopTemplate);
						break;
					}
				}
			}
            // The matched troops are written into the squad at the active shuttle's index before
            // battle setups are refreshed.
            profile.Squads.SaveSquadToIndex(Shuttle.GetIndex(), troopsToUse);
            profile.Squads.UpdateBattleSetups();
		}

		// Cap raided resources from campaign
		StoredResources raidedResources = new StoredResources();
		// Remaining loot is the campaign's loot minus what this node has already had raided. For
		// example, 1000 of a resource with 300 raided leaves 700 to distribute.
		raidedResources.Add(campaign.loot);
		if (playerNode != null)
		{
			raidedResources.Spend(playerNode.Raided);
		}

		List<RaidableTO> totalCalculatedLoot = new List<RaidableTO>();
		// Only resource types with a positive remaining amount produce a distributed raidable.
		foreach (var template in Config.Shared.resourceTemplates)
		{
			int amountToRaid = raidedResources.Get(template.type);
			if (amountToRaid > 0)
			{
				totalCalculatedLoot.Add(ResourceDistributionUtils.CreateDistributedRaidable(Layout, template.type, amountToRaid, true));
			}
		}

		Raidable = new RaidableTO();
		// Only the building arrays are merged; raidables with no buildings are skipped.
		for (int i = 0; i < totalCalculatedLoot.Count; i++)
		{
			RaidableTO toAdd = totalCalculatedLoot[i];
			if (toAdd != null && toAdd.buildings != null && toAdd.buildings.Length > 0)
			{
				ArrayUtils.AddToArray(ref Raidable.buildings, toAdd.buildings);
			}
		}
	}

	private VillageLayout MakeLayoutFromUserVillage()
	{
		// Each building in the primary world becomes a layout entity with its top-left cell,
		// template id and entity id. Its BuildingState is left newly constructed.
		VillageLayout layout = new VillageLayout();
		TileWorld world = TileWorld.Primary;
		IEnumerable<EntityBuilding> buildings = world.Entities.IterateBuildings();
		List<LayoutEntity> entities = new List<LayoutEntity>();
		foreach (EntityBuilding building in buildings)
		{
			LayoutEntity le = new LayoutEntity();
			le.building = new BuildingState();
			le.x = building.Position.TopLeft.x;
			le.y = building.Position.TopLeft.y;
			le.entityId = building.TemplateAsBuilding.id;
			le.type = LayoutEntityType.Building;
			le.id = (uint)building.Entity.Id;
			entities.Add(le);
		}

		layout.entities = entities.ToArray();

		return layout;
	}

	public override void AttachWorldComponents(TileWorld world)
	{
		base.AttachWorldComponents(world);
		if (PlayerNode != null)
		{
			var battleDirector = world.FindComponent<BattleDirector>();
			// Payment is enqueued only on a Started stage when not yet paid. Finished enqueues a
			// save each time that stage is reported.
			battleDirector.StageChanged += stage =>
			{
				if (stage == BattleDirectorStage.Started && !alreadyPaid)
				{
					PayForBattleCommand.EnqueueForCampaign(PlayerNode);
					alreadyPaid = true;
				}
				else if (stage == BattleDirectorStage.Finished)
				{
					SaveCampaignCommand.CreateAndEnqueue(PlayerNode, world);
				}
			};
		}
		// A defending user does not launch the attack, so the director is told to start
		// immediately.
		if (Campaign.userIsDefender)
		{
			BattleDirector director = world.FindComponent<BattleDirector>();
			director.StartImmediately = true;
		}
	}

	public override void GetRequiredAssetBundles(GetBundlesVisitor visitor)
	{
		base.GetRequiredAssetBundles(visitor);
		visitor.VisitList(Campaign.triggers);
		visitor.VisitList(Campaign.troopList);
	}

	public override com.torvinex.wolf.config.BattleType GetBattleType()
	{
		return BattleType.BTCampaign;
	}

	public override bool ShouldViewRegisterModels()
	{
		// Views pre-register when there is no campaign or when the campaign asks for it.
		return Campaign == null || Campaign.preRegisterViews;
	}

	public override CampaignNode GetCampaignNode()
	{
		if (PlayerNode != null)
			return PlayerNode.NodeTemplate;
		return null;
	}

	public override string GetLoadingString()
	{
		return Lang.Tran("loading-world-campaign", "Arriving at target");
	}

	public override FactionConfig GetWorldFaction()
	{
		if (Campaign != null && Campaign.userIsDefender)
		{
			return Session.Instance.Profile.GetFactionConfig();
		}
		return base.GetWorldFaction();
	}

	public override void AddInputsAndXpAndReturnTimesToBattleResult(BattleResultTO battleResult, TileWorld world)
	{
		base.AddInputsAndXpAndReturnTimesToBattleResult(battleResult, world);
		if (PlayerNode != null)
		{
			foreach (var xp in battleResult.troopsExperienceEarned)
			{
				// FloorToInt rounds down after scaling. For example, 45 xp with a multiplier of
				// 1.5 gives 67.5, which becomes 67.
				xp.xpEarned = Mathf.FloorToInt(xp.xpEarned * PlayerNode.NodeTemplate.troopXpMultiplier);
				Logger.LogCh(LogChannels.Troops, "After battlezone multiplier, " + xp.troopId + " earns " + xp.xpEarned);
			}
		}
	}
}
