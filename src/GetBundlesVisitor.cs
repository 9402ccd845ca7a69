/*
 * Walks game config objects such as world triggers, actions, dialogues, troops, buildings,
 * abilities and effects, and collects the names of the asset bundles their prefabs live in. One
 * instance is built per faction and context, fed through the Visit overloads, then read with
 * GetAssetBundleNames. A visited set stops repeated or cyclic references from being walked twice,
 * while troop upgrade paths switch to the troop's own faction with a fresh set. The context
 * decides which extra branches are followed: faction preload lists only in Preload, higher castle
 * levels only in Canvas.
 */
using System.Collections.Generic;
using System.Linq;
using com.torvinex.wolf.config;

public class GetBundlesVisitor : IGetBundlesVisitor<WorldTrigger>, IGetBundlesVisitor<AbilityTemplate>, IGetBundlesVisitor<BaseAction>, IGetBundlesVisitor<TroopUpgradePath>, IGetBundlesVisitor<CharacterTemplate>, IGetBundlesVisitor<EffectTemplate>, IGetBundlesVisitor<FeedbackItem>, IGetBundlesVisitor<TroopTemplate>
{
	public enum Context
	{
		Preload = 1,
		Canvas,
		Battle
	}

	private FactionConfig worldFaction;

	/// <summary>
	/// Set while walking a troop upgrade path that names its own faction; spawned troops in
	/// abilities are then mapped to this faction.
	/// </summary>
	private FactionConfig troopOverrideFaction;

	private Context context;

	/// <summary>
	/// Replaced, not cleared, during a faction switch so the outer walk's set can be restored
	/// intact.
	/// </summary>
	private HashSet<object> visited = new HashSet<object>();

	/// <summary>
	/// May hold duplicates; GetAssetBundleNames removes them on read.
	/// </summary>
	private readonly List<string> assetBundleNames = new List<string>();

	public GetBundlesVisitor(FactionConfig faction, Context context)
	{
		worldFaction = faction;
		this.context = context;
	}

	public IEnumerable<string> GetAssetBundleNames()
	{
		return assetBundleNames.Distinct();
	}

	public void Visit(CharacterTemplate characterTemplate)
	{
		if (characterTemplate != null && visited.Add(characterTemplate))
		{
			AddBestMatchAssetBundleName(TroopUtils.GetPrefabId(characterTemplate));
		}
	}

	public void Visit(FactionConfig factionConfig)
	{
		// Faction preload lists and the faction's sound bundle are gathered only in the Preload
		// context; the faction itself is not recorded in visited.
		if (factionConfig != null && context == Context.Preload)
		{
			this.VisitList(factionConfig.preloadBundlesByCharacter);
			if (factionConfig.sfxConfig != null)
			{
				// The sound bundle name is the sfx config id plus the plain bundle extension.
				assetBundleNames.Add(factionConfig.sfxConfig.id + ".assetbundle");
			}
		}
	}

	public void Visit(WorldTrigger trigger)
	{
		if ((object)trigger != null && visited.Add(trigger))
		{
			this.VisitList(trigger.actions);
		}
	}

	public void Visit(BaseAction baseAction)
	{
		if (baseAction == null)
		{
			return;
		}
		if (!visited.Add(baseAction))
		{
			return;
		}
		if (baseAction is DialogueAction)
		{
			DialogueAction dialogueAction = (DialogueAction)baseAction;
			Visit(dialogueAction.dialogueScript);
		}
		else if (baseAction is PromptAction)
		{
			PromptAction promptAction = (PromptAction)baseAction;
			Visit(promptAction.prefab);
			Visit(promptAction.childPrefab);
		}
		else if (baseAction is WorldDeployTroopAction)
		{
			WorldDeployTroopAction worldDeployTroopAction = (WorldDeployTroopAction)baseAction;
			if (worldDeployTroopAction.troop != null)
			{
				// Attacking troops come from the world faction's rival, others from the world
				// faction itself.
				FactionConfig faction = ((!worldDeployTroopAction.attacking) ? worldFaction : worldFaction.rivalFaction);
				TroopTemplate template = WorldActions.TroopForFaction(worldDeployTroopAction.troop, faction);
				Visit(template);
			}
		}
		else if (baseAction is WorldWaitAction)
		{
			WorldWaitAction worldWaitAction = (WorldWaitAction)baseAction;
			this.VisitList(worldWaitAction.actions);
		}
	}

	public void Visit(CampaignNode campaignNode)
	{
		Visit(campaignNode.endLoseDialog);
		Visit(campaignNode.endWinDialog);
		Visit(campaignNode.startDialog);
	}

	public void Visit(TileWorld world)
	{
		// The world setup adds its own bundles through this same visitor before the entities are
		// walked.
		world.Setup.GetRequiredAssetBundles(this);
		foreach (TileEntity entity in world.Entities.Entities)
		{
			Visit(entity.TemplateAsTroop);
			Visit(entity.TemplateAsBuilding);
			TroopAssignableBuilding troopAssignableBuilding = entity.FindComponent<TroopAssignableBuilding>();
			if (troopAssignableBuilding != null)
			{
				TroopTemplate troopTemplate = troopAssignableBuilding.GetAssignedTroop();
				// Assigned troops are mapped to the world faction's equivalent before visiting.
				troopTemplate = EntityConfigUtils.GetEquivalentTroopForFaction(troopTemplate, worldFaction);
				Logger.InfoCh("asset", "GetBundlesVisitor " + entity + " assigned troop " + ((troopTemplate == null) ? "no troop" : troopTemplate.id));
				Visit(troopTemplate);
			}
		}
	}

	private void Visit(DialogScript dialogueScript)
	{
		if ((object)dialogueScript != null && visited.Add(dialogueScript))
		{
			// The dialogue text is parsed into actions, which are walked like trigger actions.
			this.VisitList(DialoguePromptOverlay.ParseDialogue(dialogueScript.dialogue));
		}
	}

	private void AddBestMatchAssetBundleName(string assetId)
	{
		if (!string.IsNullOrEmpty(assetId))
		{
			// Only asset ids that resolve to a bundle add a name; others are ignored.
			string bestMatchAssetBundleName = ResourceLoader.Instance.GetBestMatchAssetBundleName(assetId);
			if (!string.IsNullOrEmpty(bestMatchAssetBundleName))
			{
				assetBundleNames.Add(bestMatchAssetBundleName);
			}
		}
	}

	public void Visit(TroopIdentityTemplate template)
	{
		// No visited check here, so repeated identities add repeated names until Distinct removes
		// them.
		assetBundleNames.Add(TroopUtils.GetAssetBundleName(template));
	}

	public void Visit(AbilityTemplate ability)
	{
		if (ability == null || ability.spawnTroops == null || !visited.Add(ability))
		{
			return;
		}
		TroopTemplate[] spawnTroops = ability.spawnTroops;
		foreach (TroopTemplate troopTemplate in spawnTroops)
		{
			TroopTemplate troopToVisit = troopTemplate;
			// Inside an upgrade path with its own faction, each spawned troop is replaced with
			// that faction's equivalent.
			if (troopOverrideFaction != null)
			{
				troopToVisit = EntityConfigUtils.GetEquivalentTroopForFaction(troopToVisit, troopOverrideFaction);
			}
			Visit(troopToVisit);
		}
	}

	public void Visit(BuildingTemplate template)
	{
		if (template == null || !visited.Add(template))
		{
			return;
		}
		Visit(EntityTemplateCommonUtils.GetPrefab(template, worldFaction));
		Visit(template.combatAbilities);
		// On the canvas a castle also pulls in its next level, which in turn recurses through
		// every further level.
		if (template.type == BuildingType.Castle && context == Context.Canvas)
		{
			BuildingTemplate nextLevel = ConfigUtils.GetNextLevel(template);
			if (nextLevel != null)
			{
				Visit(nextLevel);
			}
		}
	}

	public void Visit(EntityCombatAbilitiesTemplate combatAbilities)
	{
		if (combatAbilities != null)
		{
			this.VisitList(combatAbilities.abilities);
			this.VisitList(combatAbilities.abilitiesOnDestroy);
			this.VisitList(combatAbilities.abilitiesProjectileWithinProximity);
			this.VisitList(combatAbilities.passiveEffects);
		}
	}

	public void Visit(UnityAsset asset)
	{
		if (asset != null)
		{
			AddBestMatchAssetBundleName(asset.id);
		}
	}

	public void Visit(TroopTemplate template)
	{
		if (template == null || !visited.Add(template))
		{
			return;
		}
		TroopUpgradePath troopUpgradePath = template.troopUpgradePath;
		if (troopUpgradePath != null)
		{
			Visit(troopUpgradePath);
		}
		if (template.abilityAfterEntrance != null)
		{
			Visit(template.abilityAfterEntrance);
		}
	}

	public void Visit(TroopUpgradePath troopUpgradePath)
	{
		if (troopUpgradePath == null || !visited.Add(troopUpgradePath))
		{
			return;
		}
		// The first path with an identity switches the faction and swaps in an empty visited set,
		// so templates already seen under the outer faction are walked again for this one. Nested
		// paths keep that switch because troopOverrideFaction is already set; the faction and set
		// are restored at the end.
		HashSet<object> outerVisited = visited;
		bool switchesFaction = troopOverrideFaction == null && troopUpgradePath.troopIdentity != null;
		if (switchesFaction)
		{
			troopOverrideFaction = troopUpgradePath.troopIdentity.faction;
			visited = new HashSet<object>();
		}
		if (troopUpgradePath.troopIdentity != null)
		{
			Visit(troopUpgradePath.troopIdentity);
		}
		if (troopUpgradePath.combatAbilities != null)
		{
			this.VisitList(troopUpgradePath.combatAbilities.abilities);
			this.VisitList(troopUpgradePath.combatAbilities.abilitiesOnDestroy);
		}
		this.VisitList(troopUpgradePath.abilitiesVsEnemyTroops);
		TechniqueTemplate technique = troopUpgradePath.technique;
		if (technique != null)
		{
			Visit(technique);
		}
		if (switchesFaction)
		{
			troopOverrideFaction = null;
			visited = outerVisited;
		}
	}

	private void Visit(TechniqueTemplate technique)
	{
		if (technique == null || !visited.Add(technique))
		{
			return;
		}
		if (technique.abilityToCast != null)
		{
			Visit(technique.abilityToCast);
		}
		if (technique.abilityToPreCast != null)
		{
			Visit(technique.abilityToPreCast);
		}
		TechniqueLevelTemplate[] techniqueLevels = technique.techniqueLevels;
		// Levels without a modifier are skipped; a modifier's spawn overrides are walked as a
		// building and troops.
		foreach (TechniqueLevelTemplate techniqueLevelTemplate in techniqueLevels)
		{
			if (techniqueLevelTemplate.modifier != null)
			{
				Visit(techniqueLevelTemplate.modifier);
			}
		}
	}

	/// <summary>
	/// No null check of its own; its only caller checks first.
	/// </summary>
	private void Visit(CastModifier modifier)
	{
		if (modifier.overrideSpawnBuilding != null)
		{
			Visit(modifier.overrideSpawnBuilding);
		}
		if (modifier.overrideSpawnTroops != null)
		{
			this.VisitList(modifier.overrideSpawnTroops);
		}
	}

	public void Visit(EffectTemplate effect)
	{
		if (effect == null || !visited.Add(effect))
		{
			return;
		}
		if (effect.abilityOnDestroyEffect != null)
		{
			this.VisitList(effect.abilityOnDestroyEffect.abilities);
		}
		if (effect.abilityOnHealthEffect != null)
		{
			this.VisitList(effect.abilityOnHealthEffect.abilities);
			Visit(effect.abilityOnHealthEffect.abilityFromParent);
			Visit(effect.abilityOnHealthEffect.abilityToParent);
		}
		if (effect.absorbSpellCast != null)
		{
			Visit(effect.absorbSpellCast.absorbEffectPrefab);
			this.VisitList(effect.absorbSpellCast.newAbilities);
		}
		if (effect.bombRunnerEffect != null)
		{
			this.VisitList(effect.bombRunnerEffect.activeEffects);
		}
		if (effect.disruptEffect != null)
		{
			this.VisitList(effect.disruptEffect.abilitiesOnFinish);
		}
		// Both damage modifiers go through the private overload, which ignores null.
		Visit(effect.dmgProductionModifier);
		Visit(effect.dmgReceivingModifier);
		if (effect.elementalEffect != null)
		{
			this.VisitList(effect.elementalEffect.fullManaDeathAbility);
			this.VisitList(effect.elementalEffect.fullManaEffect);
			this.VisitList(effect.elementalEffect.normalManaDeathAbility);
		}
		if (effect.feedbackGroup != null)
		{
			this.VisitList(effect.feedbackGroup.feedbacks);
		}
		Visit(effect.overlay);
		if (effect.sleepingGuardEffect != null)
		{
			Visit(effect.sleepingGuardEffect.awakingAbility);
			Visit(effect.sleepingGuardEffect.sleepingAbility);
		}
		if (effect.tickingEffect != null)
		{
			this.VisitList(effect.tickingEffect.abilities);
		}
		if (effect.timedAbilityEffect != null)
		{
			this.VisitList(effect.timedAbilityEffect.fallbackAbility);
		}
	}

	public void Visit(FeedbackItem item)
	{
		if (item != null)
		{
			// Only the vfx field is followed; items are not recorded in visited.
			Visit(item.vfx);
		}
	}

	private void Visit(DamageModifierEffect damageModifier)
	{
		if (damageModifier != null)
		{
			this.VisitList(damageModifier.triggerAbilities);
		}
	}
}
