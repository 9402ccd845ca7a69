/*
 * Answers questions about a player's troops by joining owned-troop records (TroopLevelTO) with
 * shared config templates (TroopTemplate, TroopUpgradePath, identity data) and, where needed, the
 * current session profile. Most lookups go record → GetTemplate → template → upgrade path →
 * identity, and each step can return null, so nearly every accessor guards the chain and returns a
 * neutral default. Level navigation works by scanning Config.Shared.troops for a matching
 * upgrade-path id and level number. Status questions such as locked, upgrading, stage-ready and
 * technique state are combined into the TroopState bit flags by GetTroopState. Upgrade timing is
 * derived from a Unix start stamp plus a stage duration in seconds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using raksha;

using com.torvinex.wolf.config;
using com.torvinex.wolf.model;


/// <summary>
/// Various utilities for looking at Troops.
/// </summary>
public static class TroopUtils
{
	/// <summary>
	/// Sound event keys exposed as shared mutable statics, so any caller can reassign them at
	/// runtime.
	/// </summary>
	public static string WARP_SFX = "warp";
	public static string LEVEL_UP_SFX = "level_up";
	public static string QUEST_COMPLETE = "quest_complete";
	public static string UPGRADE_SFX = "upgrade_ability";

	/// <summary>
	/// Gets the roster badge value: 1 if the owned troop has enough xp for its next level, otherwise 0.
	/// </summary>
	/// <returns>The roosters value.</returns>
	/// <param name="upgradePath">Upgrade path.</param>
	public static int GetRoosterValue(this TroopUpgradePath upgradePath)
	{
		// Each link of the chain (profile, troop list, owned record, template, upgrade path) is
		// checked in turn, and any null falls through to the final return 0.
		UserProfile profile = Session.Instance.Profile;
		if (profile != null)
		{
			PlayerTroops troops = profile.Troops;
			if (troops != null)
			{
				TroopLevelTO ownedTroop = troops.GetTroopLevelByUpgradePathId(upgradePath.id);
				if (ownedTroop != null)
				{
					TroopTemplate troopTemplate = Config.Shared.GetTroopById(ownedTroop.troopId);
					if (troopTemplate != null)
					{
						// The upgrade path is read from the owned troop's template, and the next
						// level is looked up one above that template's level.
						TroopUpgradePath currentTroopUpgradePath = troopTemplate.troopUpgradePath;
						if (currentTroopUpgradePath != null)
						{
							if(!ownedTroop.IsLocked())
							{
								TroopTemplate nextLevel = TroopUtils.GetTroopLevel(currentTroopUpgradePath, troopTemplate.level + 1);
								// For example, a level 3 troop holding 500 xp, whose level 4
								// template requires 400, yields 1. A troop already at its top
								// level has no next template and yields 0.
								if(nextLevel !=null && ownedTroop.GetEffectiveXp() >= nextLevel.xpRequired)
								{
									return 1;
								}
							}
						}
					}
				}
			}
		}
		return 0;
	}
	/// <summary>
	/// Gets the static config info for an entity based on the template for an owned troop
	/// </summary>
	public static TroopTemplate GetTemplate(this TroopLevelTO troopLevel)
	{
		// Resolves the owned record's troopId against shared config, so the result is null
		// whenever that id has no template.
		return Config.Shared.GetTroopById(troopLevel.troopId);
	}

	/// <summary>
	/// Gets the target config template based on the template for an owned troop; null if we're not upgrading
	/// </summary>
	public static TroopTemplate GetTargetTemplate(this TroopLevelTO troopLevel)
	{
		TroopTemplate template = GetTemplate(troopLevel);
		TroopTemplate targetTemplate = null;
		// A nonzero upgradeStageStartTime marks a stage upgrade in progress. The target is then
		// the template one level above the current one, and otherwise null.
		if (troopLevel.upgradeStageStartTime != 0)
		{
			targetTemplate = template.GetNextLevel();
		}
		return targetTemplate;
	}

	/// <summary>
	/// Determines if a troop level is locked, meaning it's in workshop stasis and the player doesn't have it yet
	/// </summary>
	public static bool IsLocked(this TroopLevelTO troopLevel)
	{
		// A missing record, a missing template and a level 0 template all count as locked, so
		// callers don't need to check for null themselves.
		if (troopLevel == null)
		{
			return true;
		}

		TroopTemplate troop = GetTemplate(troopLevel);
		return troop == null || troop.level == 0;
	}
	/// <summary>
	/// Determines whether a troop is ready for the workshop; for various reasons we don't report it as stage upgradeable is we're still upgrading!
	/// </summary>
	public static bool IsReadyForWorkshop(this TroopLevelTO troopLevel)
	{
		TroopTemplate lowerTroop = GetTemplate(troopLevel);
		TroopTemplate upperTroop = lowerTroop.GetNextLevel();
		// All four conditions must hold: a next level exists, no stage upgrade is already running,
		// xp meets the next level's requirement, and that next level is a stage. Plain xp levels
		// never qualify.
		if (upperTroop != null && troopLevel.upgradeStageStartTime == 0 && troopLevel.GetEffectiveXp() >= upperTroop.xpRequired && upperTroop.troopStage != null)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Determines if this troop has moved onto a new stage of upgrade
	/// </summary>
	public static bool IsUpgradeStageFinished(this TroopLevelTO troopLevel)
	{
		// The target template is non-null only while a stage upgrade is running, so an idle troop
		// reports false.
		TroopTemplate targetLevel = troopLevel.GetTargetTemplate();
		
		bool hasUpgraded = false;
		
		if (targetLevel != null)
		{
			// A target without a stage contributes zero seconds, so it counts as finished as soon
			// as server time passes the start stamp.
			long stageTime = targetLevel.troopStage == null ? 0 : targetLevel.troopStage.upgradeTimeSeconds;

			DateTime upgradeCheckTime = ServerTime.Instance.GetCurrentTime();
			DateTime upgradedTime = DateUtils.UnixTimeStampToDateTime(troopLevel.upgradeStageStartTime).AddSeconds(stageTime);

			// The comparison is strict and uses server time rather than device time. For example,
			// with a start stamp S and a 3600 second stage, this turns true only after S + 3600
			// seconds.
			hasUpgraded = upgradeCheckTime > upgradedTime;
		}
	
		return hasUpgraded;
	}
	/// <summary>
	/// Gets the upgrading finish time 
	/// </summary>
	public static DateTime GetUpgradingFinishTime(this TroopLevelTO troopLevel)
	{
		TroopTemplate targetLevel = troopLevel.GetTargetTemplate();

		if(targetLevel == null)
		{
			// DateTime.MinValue stands for "not upgrading", and callers must treat it as a
			// sentinel rather than a real finish time.
			return System.DateTime.MinValue;
		}
		DateTime finishTime = DateUtils.UnixTimeStampToDateTime(troopLevel.upgradeStageStartTime);

		if(targetLevel.troopStage != null)
		{
			finishTime = finishTime.AddSeconds (targetLevel.troopStage.upgradeTimeSeconds);
		}

		return finishTime;
	}

	/// <summary>
	/// Returns the stored xp only when the record and its template both resolve, and 0 otherwise.
	/// Xp comparisons elsewhere therefore fail for records with unknown troop ids.
	/// </summary>
	public static int GetEffectiveXp(this TroopLevelTO troopLevel)
	{
		if (troopLevel == null)
		{
			return 0;
		}

		TroopTemplate template = GetTemplate(troopLevel);
		if (template == null)
		{
			return 0;
		}
		else 
		{
			return troopLevel.xp;
		}
	}
	/// <summary>
	/// Determines whether a stage upgrade is available based on the template for the currently owned unit
	/// </summary>
	public static bool IsStageUpgradeAvailable(this TroopTemplate troopTemplate)
	{
		TroopUpgradePath troopUpgradePath = troopTemplate.troopUpgradePath;
		// Checks only whether the next level is a stage. It ignores xp and whether an upgrade is
		// already running, unlike IsReadyForWorkshop.
		TroopTemplate nextTemplate = TroopUtils.GetTroopLevel(troopUpgradePath, troopTemplate.level + 1);
		return nextTemplate != null && nextTemplate.troopStage != null;
	}

	public static bool IsTroopAtCap(this TroopTemplate troopTemplate, UserProfile profile)
	{
		TileWorld world = profile.World;
		// With no workshop in the world, workshopTemplate is null, and only limits whose workshop
		// is also null will match below.
		TileEntity workshop = world.Entities.FindWorkshop();
		var workshopTemplate = workshop ==null ?null : workshop.Template;
		var troopClass = GetTroopClass(troopTemplate);
		
		// A limit applies only when both the troop class and the current workshop template match.
		// The first such entry in config order wins.
		TroopUpgradeLimit ul = Config.Shared.troopUpgradeLimits.FirstOrDefault(tul => tul.troopClass == troopClass && tul.workshop == workshopTemplate);
		if(ul == null) return false;//Uncapped
		// Being at the limit counts as capped. For example, maxLevel 10 and troop level 10 gives
		// true.
		return troopTemplate.level >= ul.maxLevel;
	}
	
	public static TroopClass GetTroopClass(this TroopTemplate troopTemplate)
	{
		// Returns null when any link from template to identity is missing. Class-based comparisons
		// then only match other null classes.
		if (troopTemplate != null && troopTemplate.troopUpgradePath != null && troopTemplate.troopUpgradePath.troopIdentity != null)
			return troopTemplate.troopUpgradePath.troopIdentity.troopClass;
		return null;
	}

	public static bool HasExtension(this TroopClass troopClass, string key)
	{
		if (troopClass != null && troopClass.extensions != null && troopClass.extensions.Length > 0)
		{
			// Only the first extension with an exactly matching key is considered, and keys are
			// compared case-sensitively.
			StringKeyStringValuePair kvp = troopClass.extensions.FirstOrDefault(e => e.key == key);
			
			if (kvp != null)
			{
				// Any value other than "0", "false" or the empty string counts as enabled, so
				// "true", "1" or "yes" all return true. The string tests are case-sensitive, so
				// "False" also counts as enabled.
				return kvp.value != "0" && kvp.value != "false" && kvp.value != string.Empty;
			}
		}
		return false;
	}


	/// <summary>
	/// Gets the next Cap for a given troop level
	/// </summary>
	public static int GetNextCap(this TroopTemplate troopTemplate)
	{
		TroopClass troopClass = GetTroopClass(troopTemplate);

		// Limits are sorted by maxLevel ascending, and the first same-class limit at or above the
		// current level is taken. Workshop is not considered here. For example, limits 10, 20 and
		// 30 give a cap of 20 at level 15, 20 at level 20, and 0 at level 31.
		var ul = Config.Shared.troopUpgradeLimits.OrderBy(a=>a.maxLevel).FirstOrDefault(tul => (tul.maxLevel >= troopTemplate.level && tul.troopClass == troopClass));

		return ul == null ? 0 : ul.maxLevel;
	}

	/// <summary>
	/// Filters every configured upgrade path down to those whose identity belongs to the given room
	/// and for which the player owns a record. Paths without an identity are skipped.
	/// </summary>
	public static List<TroopUpgradePath> GetUpgradePaths (this SpaceshipRoom room)
	{
		List<TroopUpgradePath> upgradePaths = new List<TroopUpgradePath>();

		TroopUpgradePath[] configUpgradePaths = Config.Shared.troopUpgradePaths;

		foreach (TroopUpgradePath troopUpgradePath in configUpgradePaths)
		{
			if (troopUpgradePath.troopIdentity != null && troopUpgradePath.troopIdentity.troopSpaceshipRoom == room)
			{
				// Check if the Player can access this upgrade path
				if(Session.Instance.Profile.Troops.GetTroopLevelByUpgradePathId(troopUpgradePath.id) !=null)
				{
					upgradePaths.Add (troopUpgradePath);
				}
			}
		}

		return upgradePaths;
	}


	public static TroopTemplate GetTroopLevel (this TroopUpgradePath upgradePath, int level)
	{
		// A linear scan of all troop templates. A null path matches nothing and yields null, as
		// does a level the path lacks.
		return Config.Shared.troops.FirstOrDefault(troop => upgradePath != null && troop.troopUpgradePath_id == upgradePath.id && troop.level == level);
	}

	public static TroopTemplate GetNextLevel (this TroopTemplate troopTemplate)
	{
		// Equivalent to GetTroopLevel(path, level + 1), but it matches on the template's path id
		// rather than on the path object.
		return Config.Shared.troops.FirstOrDefault(troop => troopTemplate != null && troop.troopUpgradePath_id == troopTemplate.troopUpgradePath_id && troop.level == troopTemplate.level + 1);
	}

	public static TroopTemplate GetMaxTroopLevel (this TroopUpgradePath upgradePath)
	{
		// Collects every template on the path. An empty list leaves maxTroopLevel null and the
		// loop never runs, so null is returned.
		List<TroopTemplate> levels = Config.Shared.troops.Where(t => t.troopUpgradePath_id == upgradePath.id).ToList ();

		TroopTemplate maxTroopLevel = levels.FirstOrDefault();

		foreach (TroopTemplate troop in levels) 
		{
			// Keeps the first template seen at the highest level, so duplicate levels don't
			// replace it.
			if (troop.level > maxTroopLevel.level) 
			{
				maxTroopLevel = troop;
			}
		}
		
		return maxTroopLevel;
	}

	public static TroopTemplate GetUpgradingTroopTemplate (this WorkshopSlotTO slot)
	{
		return Config.Shared.GetTroopById (slot.troopId);
	}

	/// <summary>
	/// Builds the lore text in two passes. The first collects translated paragraphs for every level
	/// from 0 up to the troop's own level. The second looks ahead for the first higher level that
	/// has a translated paragraph and adds a teaser line.
	/// </summary>
	public static string GenerateTranslatedBackstory(this TroopTemplate troop)
	{
		List<string> lore = new List<string>();
		
		int decipheredLevel = 0;
		// When this loop exits, decipheredLevel is troop.level + 1, and the look-ahead loop below
		// starts from there.
		for(;decipheredLevel <= troop.level;decipheredLevel++)
		{
			TroopTemplate templ = GetTroopLevel(troop.troopUpgradePath, decipheredLevel);

			// Levels that are missing from config, or whose paragraph key has no translation, are
			// skipped silently.
			if(templ != null && Lang.HasTran(GetBackstoryParagraph(templ)))
			{
				lore.Add(Lang.Tran(GetBackstoryParagraph(templ)));
			}
		}
		
		TroopTemplate deducedLevel;
		// The scan stops at the first missing level. If no higher level has a translated
		// paragraph, no teaser is added.
		while((deducedLevel = GetTroopLevel(troop.troopUpgradePath, decipheredLevel)) != null)
		{
			if(Lang.HasTran(GetBackstoryParagraph(deducedLevel)))
			{
				if(troop.level == 0)
				{
					// Level 0 means the troop isn't unlocked yet, so the teaser prompts the player
					// to unlock it rather than to level it up.
					lore.Add(Lang.Tran("backstory-locked", "Unlock to learn more!"));
				}
				else 
				{
					lore.Add(Lang.Tran("backstory-levelupformore", "...\n\nLevel up to learn more!"));
				}

				break;
			}
			
			decipheredLevel++;
		}
		
		// Paragraphs are separated by blank lines. An empty lore list gives an empty string.
		return string.Join("\n\n", lore.ToArray());
	}

	/// <summary>
	/// Sums xpRequired over levels 1 through the troop's level, so level 0 gives 0. For example,
	/// levels needing 100, 200 and 300 give 600 at level 3.
	/// </summary>
	public static int GetCumulativeXPRequired(this TroopTemplate troop)
	{
		int xpRequired = 0;

		TroopUpgradePath path = troop.troopUpgradePath;

		for(int i = 1; i <= troop.level; i++)
		{
			TroopTemplate t = TroopUtils.GetTroopLevel(path, i);
			if(t != null)
			{
				xpRequired += t.xpRequired;
			}
			else
			{
				// A missing level is logged and contributes nothing, so the total comes out short
				// rather than throwing.
				Logger.Error(ErrorCodes.Troop, "Missing troop level " + path.id + " level " + i);
			}

		}

		return xpRequired;
	}

	public static string GetTroopDeploySoundEvent ( this TroopTemplate troop )
	{
		if (troop != null) 
		{
			return GetTroopDeploySoundEvent (troop.troopUpgradePath);
		}
		return string.Empty;
	}

	public static string GetTroopDeploySoundEvent ( this TroopUpgradePath upgradePath )
	{
		if (upgradePath != null && upgradePath.troopIdentity != null) 
		{
			// The identity id itself is used as the deploy sound event name. An empty string means
			// there is no event.
			return upgradePath.troopIdentity_id;
		}
		return string.Empty;
	}

	public static bool Matches(this TroopSelector selector, TroopTemplate template)
	{
		// A null selector matches nothing. A selector with neither a class nor a level filter
		// matches any non-null template.
		bool matches = false;
		if (selector != null)
		{
			matches = (template != null);

			if (matches && selector.troopClass != null)
			{
				// A class filter can only pass if the template has an upgrade path, because the
				// class is read through path and identity.
				matches = (template.troopUpgradePath != null);
		
				if (matches)
				{
					matches = (template.GetTroopClass() == selector.troopClass);
				}
			}

			if (matches && selector.troopLevel != null)
			{
				// The range is inclusive at both ends. For example, min 2 and max 5 accept levels
				// 2, 3, 4 and 5.
				matches = (template.level >= selector.troopLevel.min && template.level <= selector.troopLevel.max);
			}
		}
		return matches;
	}

	/// <summary>
	/// We use this value to label what's going on with the troop at any given time, bit flags for speed!
	/// </summary>
	[Flags]
	public enum TroopState
	{
		/// <summary>
		/// The troop is currently locked in stasis -- probably because the player doesn't have it yet
		/// </summary>
		StasisLocked = 1 << 0,
		//As soon as the player receives his first unit the remaining units become Unlockable
		Unlockable = 1 << 1,
		/// <summary>
		/// Each member is a distinct bit, so a troop state can combine several of them, and
		/// GetTroopState builds it up with |=.
		/// </summary>
		Unlocked = 1 << 2,
		/// <summary>
		/// The player can afford to upgrade this troop xp level (not stage; that's a workshop thing)
		/// </summary>
		Upgradeable = 1 << 3,
		/// <summary>
		/// The troop is ready to go into the worksop for a stage upgrade
		/// </summary>
		StageUpgradeAvailable = 1 << 4,
		/// <summary>
		/// This troop is doing defense
		/// </summary>
		IsOnDefense = 1 << 5,
		/// <summary>
		/// This troop is being dispatched
		/// </summary>
		IsOnDispatch = 1 << 6,
		/// <summary>
		/// The player has hit the max level cap
		/// </summary>
		Maximum = 1 << 7,
		/// <summary>
		/// The troop is currently going through a stage upgrade
		/// </summary>
		IsStageUpgrading = 1 << 8,
		/// <summary>
		/// The troop is displayed say where it should be, but the player doesn't have it yet
		/// </summary>
		MissingInAction = 1 << 9,
		/// <summary>
		/// This is the first time i've seen it yo
		/// </summary>
		IsNew   = 1 << 10,
		/// <summary>
		/// This troop and a sibling (of the tech tree) are new
		/// </summary>
		IsAnySiblingNew   = 1 << 11,
		/// <summary>
		/// The player has more than enough resources to upgrade the tech
		/// </summary>
		TechniqueUpgradeAvailable   = 1 << 12,
		/// <summary>
		/// Set when the troop's technique level equals the technique's highest level.
		/// </summary>
		TechniqueMaximum = 1 << 13,

		/// <summary>
		/// A composite mask, meaning the troop is either dispatched or stage-upgrading.
		/// </summary>
		BusyDoingSomething = IsOnDispatch | IsStageUpgrading,
	};


	/// <summary>
	/// True if any bit of flag is present. With a composite such as BusyDoingSomething, either of
	/// its bits is enough.
	/// </summary>
	public static bool HasState(this TroopState state, TroopState flag) { return (state & flag) != 0; }

	public static TroopState GetTroopState(this TroopLevelTO troopLevel)
	{
		TroopState state;

		if (troopLevel != null)
		{
			// A locked troop reports StasisLocked alone. None of the upgrade, defense or novelty
			// checks below are evaluated for it.
			if (troopLevel.IsLocked())
			{
				state = TroopState.StasisLocked;
			}
			else
			{
				state = TroopState.Unlocked;

				TroopTemplate currentTemplate = GetTemplate(troopLevel);
				TroopTemplate nextTemplate = currentTemplate.GetNextLevel();

				if (nextTemplate != null)
				{
					// A next level that is a stage sets StageUpgradeAvailable whatever the xp.
					// Upgradeable is only set for non-stage levels whose xp requirement is met, so
					// the two are never set together.
					if (nextTemplate.troopStage != null)
					{
						state |= TroopState.StageUpgradeAvailable;
					}
					else if (troopLevel.GetEffectiveXp() >= nextTemplate.xpRequired)
					{
						state |= TroopState.Upgradeable;
					}
				}
				else
				{
					// No next template means the troop is at the top of its path.
					state |= TroopState.Maximum;
				}

				if (troopLevel.IsAssignedToBuilding())
				{
					state |= TroopState.IsOnDefense;
				}

				if (troopLevel.upgradeStageStartTime != 0)
				{
					state |= TroopState.IsStageUpgrading;
				}

				if (!troopLevel.HasBeenViewed())
				{
					state |= TroopState.IsNew;
				}

				// Scans all owned, unlocked troops that share this troop's identity. This troop is
				// part of that set, so an unviewed troop sets both IsNew and IsAnySiblingNew.
				if (Session.HasProfile && Session.Instance.Profile.Troops != null)
				{
					List<TroopLevelTO> allTroops = Session.Instance.Profile.Troops.GetTroopLevels();

					if(allTroops != null)
					{
						foreach(TroopLevelTO t in allTroops)
						{
							TroopTemplate template = GetTemplate(t);
							if(template != null && template.level > 0)
							{
								if(currentTemplate != null && template.troopUpgradePath != null && currentTemplate.troopUpgradePath != null && template.troopUpgradePath.troopIdentity == currentTemplate.troopUpgradePath.troopIdentity)
								{
									if(!t.HasBeenViewed())
									{
										state |= TroopState.IsAnySiblingNew;
									}
								}
							}
						}
					}
				}

				if(currentTemplate != null)
				{
					TechniqueTemplate techniqueTemplate = currentTemplate.GetTechnique();

					if(techniqueTemplate != null)
					{
						int ttLevel = troopLevel.techniqueLevel;

						// A stored technique level of 0 is treated as level 1 before comparing it
						// with the technique's maximum.
						if(ttLevel == 0) //oldness bug when templates didn't assume you had technique 1
						{
							ttLevel = 1; 
						}
						
						Int32 maxLevel = techniqueTemplate.GetMaxLevelNumber();
						
						// Exact equality is required. TechniqueUpgradeAvailable is checked only
						// when the level differs from the maximum, and only if the cost returned
						// by the profile is affordable.
						if(maxLevel == ttLevel)
						{
							state |= TroopState.TechniqueMaximum;
						}
						else if (Session.HasProfile && Session.Instance.Profile.Troops != null)
						{
							UserProfile prof = Session.Instance.Profile;

							List<Resource> costs = prof.Troops.GetCostApplyUpgradeTechnique(troopLevel);
							
							if(prof.Resources.CanAfford(costs))
							{
								state |= TroopState.TechniqueUpgradeAvailable;
							}
						}

					}
				}
			}
		}
		else
		{
			// A null record means the troop is shown but not owned, and MissingInAction is the
			// only flag set.
			state = TroopState.MissingInAction;
		}

		return state;
	}

	/// <summary>
	/// Viewed status is tracked per upgrade path in the profile's RoosterData. Any missing link, or
	/// the absence of a profile, reports not viewed.
	/// </summary>
	public static bool HasBeenViewed(this TroopLevelTO ownedTroop)
	{
		if(ownedTroop !=null)
		{
			TroopTemplate t = ownedTroop.GetTemplate();
			if(t !=null)
			{
				TroopUpgradePath p = t.troopUpgradePath;
				if(p !=null)
				{
					if(Session.HasProfile && Session.Instance.Profile.RoosterData !=null)
					{
						return Session.Instance.Profile.RoosterData.HasTroopBeenViewed(p.id);
					}

				}


			}
		}

		return false;
	}

	public static bool IsAssignedToBuilding(this TroopLevelTO ownedTroop)
	{
		// A building id of 0 means the troop is not assigned to any building.
		return ownedTroop.assignedBuildingId != 0;
	}

	public static bool IsUpgrading(this TroopLevelTO ownedTroop)
	{
		return ownedTroop.upgradeStageStartTime != 0;
	}

	// Selection sorting
	public static float GetAutoSelectValue(this TroopTemplate a)
	{
		// The score is the level scaled by the path's dispatchAutoSelectLevelScale, plus 256 for
		// troops stationed on defense. For example, level 5 with scale 2 gives 10, or 266 when
		// assigned.
		float value = a.level;
		if (a.troopUpgradePath != null)
		{
			value *= a.troopUpgradePath.dispatchAutoSelectLevelScale;
		}

		if (Session.HasProfile)
		{
			// Reads Profile.Troops without a null check once HasProfile is true.
			TroopLevelTO troopLevel = Session.Instance.Profile.Troops.GetTroopLevelByTroopId(a.id, true, true);
			if (troopLevel != null && troopLevel.IsAssignedToBuilding())
			{
				value += 256; // Defense location gets first priority - has ability boost
			}
		}

		return value;
	}

	public static UnityAsset GetUiPrefabAsset ( this TroopTemplate e, bool forceLowLod = false )
	{
		UnityAsset prefab = null;
		if (e != null) 
		{
			// Searches the levels returned by ConfigUtils.GetAllLevelsBelow in list order. A
			// detail prefab wins unless forceLowLod is set, and otherwise the first common prefab
			// is used.
			List<TroopTemplate> levels = ConfigUtils.GetAllLevelsBelow (e);
			if (!forceLowLod)
			{
				foreach (TroopTemplate templ in levels)
				{
					if( templ.GetDetailPrefab() != null)
					{
						prefab = templ.GetDetailPrefab();
						break;
					}
				}
			}
			if (prefab == null)
			{
				foreach (TroopTemplate templ in levels)
				{
					if(EntityTemplateCommonUtils.GetPrefab(templ) != null)
					{
						prefab = EntityTemplateCommonUtils.GetPrefab(templ);
						break;
					}
				}
			}
		}
		return prefab;
	}

	public static bool IsTechniqueAtMax(this TroopLevelTO troopLevel)
	{
		if(troopLevel ==null) return false;
		TroopTemplate currentTemplate = troopLevel.GetTemplate();
		if(currentTemplate !=null)
		{
			TechniqueTemplate t = currentTemplate.GetTechnique();
			if(t !=null)
			{
				int ttLevel = troopLevel.techniqueLevel;
				
				// Applies the same level 0 to level 1 adjustment as GetTroopState, so both agree
				// on when a technique is maxed.
				if(ttLevel == 0) //oldness bug when templates didn't assume you had technique 1
				{
					ttLevel = 1; 
				}
				
				Int32 maxLevel = t.GetMaxLevelNumber();
				
				if(maxLevel == ttLevel)
				{
					return true;
				}
			}
		}

		return false;
	}

	public static bool IsTechniqueUpgradeable(this TroopLevelTO troopLevel)
	{
		if(troopLevel ==null) return false;
		TroopTemplate currentTemplate = troopLevel.GetTemplate();
		if(currentTemplate !=null)
		{
			TechniqueTemplate t = currentTemplate.GetTechnique();
			if(t !=null)
			{
				Int32 maxLevel = t.GetMaxLevelNumber();
				// Compares the raw stored technique level with the maximum. An upgrade is then
				// reported only if the profile can afford the cost of the next level.
				if (maxLevel > troopLevel.techniqueLevel && Session.HasProfile && Session.Instance.Profile.Troops != null)
				{
					UserProfile prof = Session.Instance.Profile;
					List<Resource> costs = prof.Troops.GetCostApplyUpgradeTechnique(troopLevel);

					if(prof.Resources.CanAfford(costs))
					{
						return true;
					}
				}
			}
		}

		return false;
	}

	public static FactionConfig GetTroopFaction ( this TroopTemplate e )
	{
		if ( e != null && e.troopUpgradePath != null && e.troopUpgradePath.troopIdentity != null )
		{
			return e.troopUpgradePath.troopIdentity.faction;
		}
		return null;
	}

	public static string GetDescription ( this TroopUpgradePath e )
	{
		if ( e!=null && e.troopIdentity != null )
		{
			return e.troopIdentity.description;
		}
		return null;
	}

	public static float GetSpeed ( this TroopTemplate e )
	{
		if ( e != null && e.troopUpgradePath != null )
		{
			return e.troopUpgradePath.speed;
		}
		return 0f;
	}

	public static float GetFlightHeight ( this TroopTemplate e )
	{
		if ( e != null && e.troopUpgradePath != null && e.troopUpgradePath.troopIdentity != null )
		{
			return e.troopUpgradePath.troopIdentity.flightHeight;
		}
		return 0f;
	}

	public static EntranceTemplate GetEntrance ( this TroopTemplate e )
	{
		if ( e != null && e.troopUpgradePath != null && e.troopUpgradePath.troopIdentity != null )
		{
			return e.troopUpgradePath.troopIdentity.entrance;
		}
		return null;
	}

	public static AbilityTemplate[] GetAbilitiesVsEnemyTroops ( this TroopTemplate e )
	{
		if ( e != null && e.troopUpgradePath != null && e.troopUpgradePath.troopIdentity != null )
		{
			// Returns the shared empty ability list instead of null, so callers can iterate
			// without a null check.
			return e.troopUpgradePath.abilitiesVsEnemyTroops;
		}
		return EntityTemplateCommonUtils.EmptyAbilityList;
	}

	public static TroopView GetView ( this TroopTemplate e )
	{
		if ( e != null && e.troopUpgradePath != null && e.troopUpgradePath.troopIdentity != null )
		{
			return e.troopUpgradePath.troopIdentity.view;
		}
		return null;
	}

	public static ScalingSprite GetPortrait ( this TroopTemplate e )
	{
		if ( e != null && e.troopUpgradePath != null )
		{
			return e.troopUpgradePath.portrait;
		}
		return null;
	}

	public static VFXSetTemplate GetMainVFXSet ( this TroopTemplate e )
	{
		if ( e != null && e.troopUpgradePath != null && e.troopUpgradePath.troopIdentity != null )
		{
			return e.troopUpgradePath.troopIdentity.mainVFXSet;
		}
		return null;
	}

	public static VFXSetTemplate GetAltVFXSet ( this TroopTemplate e )
	{
		if ( e != null && e.troopUpgradePath != null && e.troopUpgradePath.troopIdentity != null )
		{
			return e.troopUpgradePath.troopIdentity.altVFXSet;
		}
		return null;
	}

	/// <summary>
	/// Returns the identity's paragraph key, or an empty string. GenerateTranslatedBackstory checks
	/// the key with Lang.HasTran before translating it.
	/// </summary>
	public static string GetBackstoryParagraph ( this TroopTemplate e )
	{
		if ( e != null && e.troopUpgradePath != null && e.troopUpgradePath.troopIdentity != null )
		{
			return e.troopUpgradePath.troopIdentity.backstoryParagraph;
		}
		return string.Empty;
	}

	public static UnityAsset GetDetailPrefab ( this TroopTemplate e )
	{
		if ( e != null && e.troopUpgradePath != null )
		{
			return e.troopUpgradePath.detailPrefab;
		}
		return null;
	}

	public static int GetSortOrder ( this TroopTemplate e )
	{
		if ( e != null && e.troopUpgradePath != null && e.troopUpgradePath.troopIdentity != null )
		{
			return e.troopUpgradePath.troopIdentity.sortOrder;
		}
		return 0;
	}

	// Baked Stuff
	public static CharacterTemplate GetCharacterTemplate ( string characterId )
	{
		CharacterTemplate character = null;

		// Ids are compared case-insensitively, and the first match in shared config wins.
		foreach ( CharacterTemplate template in Config.Shared.characterTemplates )
		{
			if ( String.Compare( template.id, characterId, true ) == 0 )
			{
				character = template;
				break;
			}
		}
		// A template found without a 3D portrait prefab is replaced by the baked config entry with
		// the same id, if one exists. Otherwise the shared entry is kept. An id missing from
		// shared config returns null without checking baked config.
		if ( character != null && character.portrait3DPrefab == null )
		{
			foreach ( CharacterTemplate template in Config.SharedBaked.characterTemplates )
			{
				if ( String.Compare( template.id, characterId, true ) == 0 )
				{
					character = template;
					break;
				}
			}
		}
		return character;
	}

	public static string GetPrefabId ( this CharacterTemplate characterTemplate )
	{
		string id = null;
		// On low-performance devices the low-detail prefab id is preferred, and otherwise the full
		// one. Each branch falls back to the other id when its preferred one is null or empty.
		if ( WolfDevice.IsLowPerformance )
		{
			id = !string.IsNullOrEmpty( characterTemplate.portrait3DPrefabLow_id ) ?
				characterTemplate.portrait3DPrefabLow_id :
				characterTemplate.portrait3DPrefab_id;
		}
		else
		{
			id = !string.IsNullOrEmpty( characterTemplate.portrait3DPrefab_id ) ?
				characterTemplate.portrait3DPrefab_id :
				characterTemplate.portrait3DPrefabLow_id;
		}
		return id;
	}

	public static int GetTroopPower(this TroopTemplate troop, int techniqueLevel = -1)
	{
		// The default of -1 means "use the player's own technique level". It stays -1 when no
		// profile or troop list exists.
		if (techniqueLevel == -1 && Session.HasProfile)
		{
			UserProfile profile = Session.Instance.Profile;
			if (profile != null && profile.Troops != null)
			{
				techniqueLevel = profile.Troops.GetTechniqueLevelForTemplate(troop);
			}
		}

		int power = 0;
		if(troop != null)
		{
			power += troop.offensivePower;

			TechniqueTemplate technique = EntityConfigUtils.GetTechnique(troop);
			if (technique != null)
			{
				TechniqueLevelTemplate ttLevel = EntityConfigUtils.GetTechniqueLevelTemplate(technique, techniqueLevel);
				if (ttLevel != null)
				{
					// The boost is a fraction of base power, truncated to an int. For example,
					// offensivePower 100 with a 0.25 boost gives 100 + 25 = 125.
					power += (int)(troop.offensivePower * ttLevel.offensivePowerBoost);
				}
			}
		}
		return power;
	}
	
	public static UnityAsset GetTroopDepolySFXAsset(this TroopTemplate troopTemplate)
	{
		if (troopTemplate != null && troopTemplate.troopUpgradePath != null)
		{
			return GetTroopDepolySFXAsset(troopTemplate.troopUpgradePath.troopIdentity_id);
		}
		return null;
	}

	public static UnityAsset GetTroopDepolySFXAsset(string troopIdentityId)
	{
		// The lookup is passed as a function of a config object to GetUnityAssetWithFallback,
		// which decides which config or configs it is run against.
		UnityAsset sfx = EntityTemplateCommonUtils.GetUnityAssetWithFallback(config => 
		{
	        TroopIdentityTemplate template = config.GetTroopIdentityById(troopIdentityId);		    
			
			UnityAsset deploySFX = null;

			if (template != null && template.deploySFX != null)
			{
				deploySFX = GetSFXAsset(template.deploySFX);
			}
			return deploySFX;
	    });

		return sfx;
	}

	public static UnityAsset GetSFXAsset(this StringKeyUnityAssetValuePair[] SFX)
	{
		UnityAsset deploySFX = null;
		if(SFX != null)
		{
		    // Picks the asset keyed by the current language, then the one keyed by the fallback
		    // language, and otherwise returns null.
		    StringKeyUnityAssetValuePair pair = ArrayUtils.Find(SFX, e => e.key == Lang.CurrentLanguage); 
		    if ( pair == null )
		    {
		        pair = ArrayUtils.Find(SFX, e => e.key == Lang.FallbackLanguage); 
		    }

		    if (pair != null)
		    {
		        deploySFX = pair.value;
		    }
		}

	    return deploySFX;
	}

	public static List<TroopTemplate> SortByPower(this List<TroopTemplate> unsortedList, TroopTemplate selectedTroop = null)
	{
		// Sorts a copy, so the caller's list keeps its order.
		List<TroopTemplate> sortedTroops = new List<TroopTemplate>(unsortedList);
		sortedTroops.Sort((l, r) =>
		{
			// The selected troop is given Int32.MaxValue so it sorts ahead of the others, which
			// follow in descending power. Power is recomputed on every comparison.
			Int32 rightPower = (r != selectedTroop) ? r.GetTroopPower() : Int32.MaxValue;
			Int32 leftPower = (l != selectedTroop) ? l.GetTroopPower() : Int32.MaxValue;
			return rightPower - leftPower;
		});
		return sortedTroops;
	}
	
	public static string GetDescriptionLong(this TroopTemplate troopTemplate)
	{
		if(troopTemplate != null && troopTemplate.troopUpgradePath != null && troopTemplate.troopUpgradePath.troopIdentity != null)
		{
			return troopTemplate.troopUpgradePath.troopIdentity.descriptionLong;
		}
		
		return string.Empty;
	}

	public static Int32 GetDuplicateSparkAmount(this TroopUpgradePath path)
	{
		if (path == null)
		{
			return 0;
		}
		// The path's sparkOnDuplicateUnlock is the default. The first Spark currency reward in
		// duplicateRewards replaces it, and any later ones are ignored.
		Int32 sparkAmount =  path.sparkOnDuplicateUnlock;
		if (path.duplicateRewards != null && path.duplicateRewards.Length > 0)
		{
			foreach (BaseReward reward in path.duplicateRewards)
			{
				if (reward is CurrencyReward && ((CurrencyReward)reward).resource.type == ResourceType.Spark)
				{
					sparkAmount = ((CurrencyReward)reward).resource.amount;
					break;
				}
			}
		}
		return sparkAmount;
	}

	/// <summary>
	/// Ability ids listed here are excluded from use on defense.
	/// </summary>
	public static List <string> NON_DEFENSE_ABILITIES = new List<string> { "atk-leader-inspire" };
	public static bool CanUseTechniqueOnDefense(AbilityTemplate ability)

	{
		return (ability != null && !NON_DEFENSE_ABILITIES.Contains(ability.id));
	}

	public static bool IsDeprecated(this TroopUpgradePath troopUpgradePath)
	{
		// Key and value are lowercased before comparing, so "Deprecated"/"TRUE" also marks the
		// path as deprecated.
		return ArrayUtils.Exists(troopUpgradePath.extensions, e => e.key.ToLower() == "deprecated" && e.value.ToLower() == "true");
	}

	public static string GetAssetBundleName(this TroopIdentityTemplate template)
	{
		string identityId = template.id;
		int prefixLen = "tech-".Length;
		int postfixLen = "-decoy".Length;
		
		// Only ids longer than the prefix and suffix combined (11 characters) are trimmed, so a
		// bare "tech--decoy" is left unchanged.
		if (identityId.Length > prefixLen + postfixLen &&
			identityId.StartsWith("tech-") && identityId.EndsWith("-decoy"))
		{
			// For example, "tech-archer-decoy" (17 characters) gives Substring(5, 6) = "archer",
			// and the bundle name becomes "troop_archer.assetbundle".
			identityId = identityId.Substring(prefixLen, identityId.Length - (postfixLen + prefixLen));
		}
		return "troop_" + identityId + ".assetbundle"; 
	}
}
