/*
 * Picks faction-specific data (prefabs, sprites, scene bundles, sound event ids, chest text and
 * images) for either a given faction config or the faction of the current session profile. Most
 * lookups walk a collection and return the first entry whose faction id equals the requested one,
 * treating a null faction on either side as no match. The ResolveFaction overloads reduce
 * profiles, worlds and troops to a faction config and map its id onto the Factions enum, with
 * Neutral as the fallback. The sound helpers build event ids by putting the profile faction's
 * audio prefix in front of a base id.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using com.torvinex.wolf.config;

using JsonFx.Json;

public static class FactionUtils
{
	public enum Factions
	{
		Neutral, Autobot, Decepticon
	}
	
	/// <summary>
	/// With a session profile, the result comes from the profile's faction and backup is ignored.
	/// Without one it returns backup, then the first entry's prefab, then null for an empty
	/// collection.
	/// </summary>
	public static UnityAsset Resolve(this ICollection<FactionPrefab> prefabs, UnityAsset backup = null)
	{
		if (Session.HasProfile)
		{
			var profile = Session.Instance.Profile;
			return prefabs.Resolve(profile.Faction.Faction);
		}
		
		if (backup != null)
		{
			return backup;
		}
		
		if (prefabs.Count > 0)
		{
			return prefabs.First().prefab;
		}
		
		return null;
	}
	
	/// <summary>
	/// Returns the sprite of the first entry whose faction id equals faction.id, or null when
	/// faction is null or nothing matches.
	/// </summary>
	public static ScalingSprite Resolve(this ICollection<FactionScalingSprite> sprites, FactionConfig faction)
	{
		foreach (FactionScalingSprite sprite in sprites)
		{
			if (sprite.faction != null && faction != null
			    && sprite.faction.id == faction.id)
			{
				return sprite.scalingSprite;
			}
		}
		return null;
	}
	
	public static FactionSceneBundle Resolve(this ICollection<FactionSceneBundle> prefabs, FactionConfig faction)
	{
		foreach (FactionSceneBundle entry in prefabs)
		{
			if (entry.faction != null && faction != null && entry.faction.id == faction.id)
			{
				return entry;
			}
		}
		return null;
	}

	/// <summary>
	/// Looks the id up in the shared config first and uses the baked config only when that lookup
	/// returns null.
	/// </summary>
	public static UnityAsset Resolve(this ICollection<FactionPrefab> prefabs, FactionConfig faction)
	{
		var prefabId = prefabs.ResolveId(faction);
		return Config.Shared.GetUnityAssetById(prefabId) ?? Config.SharedBaked.GetUnityAssetById(prefabId);
	}

	public static string ResolveId(this ICollection<FactionPrefab> prefabs, FactionConfig faction)
	{
		foreach (FactionPrefab entry in prefabs)
		{
			if (entry.faction != null && faction != null && entry.faction.id == faction.id)
			{
				return entry.prefab_id;
			}
		}
		return null;
	}

	/// <summary>
	/// Null or empty ids are skipped, so callers can pass an unresolved id without checking it
	/// first.
	/// </summary>
	public static void PostSoundEvent(string eventId, bool voice = true)
	{
		if (!string.IsNullOrEmpty(eventId))
		{
			Sound.PostEvent(eventId, null, voice);
		}
	}

	/// <summary>
	/// The faction's audio prefix goes in front of the id; for example, a prefix "x_" turns
	/// "amb_home" into "x_amb_home". With no profile or no faction, the base id is returned
	/// unchanged.
	/// </summary>
	public static string GetSoundEventId(string eventId)
	{
		if (Session.HasProfile)
		{
			UserProfile profile = Session.Instance.Profile;
			if (profile.Faction.HasFaction())
			{
				return profile.Faction.Faction.audioPrefix + eventId;
			}
		}
		return eventId;
	}

	public static void StartAmbiance()
	{
		Sound.PostEvent(GetSoundEventId("amb_home"), null, false);
	}

	/// <summary>
	/// The id is worked out again here, so if the profile's faction changed after StartAmbiance,
	/// the stop event uses a different id from the one that was started.
	/// </summary>
	public static void StopAmbiance()
	{
		Sound.PostStopEvent(GetSoundEventId("amb_home"), null);
	}
	
	public static Factions ResolveFaction(UserProfile profile)
	{
		Factions result = Factions.Neutral;
		if (profile != null)
		{
			result = ResolveFaction(Session.Instance.Profile.GetFactionConfig());
		}
		return result;
	}
	
	/// <summary>
	/// Neutral is returned for a null world, a world without a defensive owner, or an owner without
	/// a faction.
	/// </summary>
	public static Factions ResolveFaction(TileWorld world)
	{
		Factions result = Factions.Neutral;
		if (world != null && world.DefensiveOwner != null
		    && world.DefensiveOwner.Faction != null)
		{
			result = ResolveFaction(world.DefensiveOwner.Faction);
		}
		return result;
	}
	
	public static Factions ResolveFaction(TroopTemplate troop)
	{
		Factions result = Factions.Neutral;
		if (troop != null)
		{
			TroopUpgradePath upgradePath = troop.troopUpgradePath;
			if (upgradePath != null && upgradePath.troopIdentity != null)
			{
				result = ResolveFaction(upgradePath.troopIdentity.faction);
			}
		}
		return result;
	}
	
	/// <summary>
	/// Only two exact, case-sensitive ids map to non-Neutral values; any other id, or a null
	/// config, gives Neutral.
	/// </summary>
	public static Factions ResolveFaction(FactionConfig faction)
	{
		Factions result = Factions.Neutral;
		if (faction != null)
		{
			if (faction.id == "autobot")
			{
				result = Factions.Autobot;
			}
			else if (faction.id == "decepticon")
			{
				result = Factions.Decepticon;
			}
		}
		return result;
	}

	/// <summary>
	/// Names are appended to the caller's list, which is not cleared first.
	/// </summary>
	public static void GetPreloadAssetBundleNames(this FactionConfig factionConfig, List<string> assetBundleNames)
	{
		var visitor = new GetBundlesVisitor(factionConfig, GetBundlesVisitor.Context.Preload);
		visitor.Visit(factionConfig);
		assetBundleNames.AddRange(visitor.GetAssetBundleNames());
	}

	public static void LoadSFXForFaction()
	{
		// Sound is initialised before any audio is loaded.
		Sound.EnsureInitialized();
		if (Session.HasProfile)
		{
			var profile = Session.Instance.Profile;
			if (profile.Faction.HasSFX())
			{
				FactionSFXConfig factionSFXConfig = profile.Faction.SFXConfig;
				// When we scrap the player.MapState artificially throwing us into the game, we
				// don't always necessarily have the config available.
				if (factionSFXConfig == null)
				{
					// Falls back to the baked config's copy of the profile faction's SFX config.
					var faction = Config.SharedBaked.GetFactionConfigById(profile.Faction.Faction.id);
					if (faction != null)
					{
						factionSFXConfig = faction.sfxConfig;
					}
				}
				if (factionSFXConfig != null)
				{
					ResourceLoader.Instance.LoadAudio(factionSFXConfig.canvas_id, factionSFXConfig.canvas, false);
					// Each SFX entry is loaded under its key, with its asset resolved through
					// TroopUtils.
					for (int i = 0; i < factionSFXConfig.sfx.Count(); ++i)
					{
						FactionSFXEntry sfxEntry = factionSFXConfig.sfx[i];
						UnityAsset asset = TroopUtils.GetSFXAsset(sfxEntry.sfx);
						ResourceLoader.Instance.LoadAudio(sfxEntry.key, asset, true);
					}
				}
			}
		}
	}

	/// <summary>
	/// Starts from the chest's base text and images; a matching faction override replaces only the
	/// fields it sets to non-empty values. For example, an override with a name but an empty
	/// icon_id changes the name and keeps the base icon.
	/// </summary>
	public static ChestFactionOverrides CreateChestDetailsForFaction(this ClientChestTemplate original)
	{
		ChestFactionOverrides overrides = new ChestFactionOverrides()
		{
			name = original.name,
			icon_id = original.icon_id,
			descr = original.descr,
			uiImage_id = original.uiImage_id
		};

		if (Session.HasProfile)
		{
			var faction = Session.Instance.Profile.GetFactionConfig();
			if (faction != null)
			{
				var factionOverrides = ArrayUtils.Find(original.factionOverrides, delegate(ChestFactionOverrides x)
				{
					return x.faction_id == faction.id;
				});
				if (factionOverrides != null)
				{
					if (!string.IsNullOrEmpty(factionOverrides.name))
					{
						overrides.name = factionOverrides.name;
					}	
					if (!string.IsNullOrEmpty(factionOverrides.icon_id))
					{
						overrides.icon_id = factionOverrides.icon_id;
					}
					if (!string.IsNullOrEmpty(factionOverrides.descr))
					{
						overrides.descr = factionOverrides.descr;
					}
					if (!string.IsNullOrEmpty(factionOverrides.uiImage_id))
					{
						overrides.uiImage_id = factionOverrides.uiImage_id;
					}
				}
			}
		}
		return overrides;
	}

	/// <summary>
	/// Same merge as the chest template version, but only name and uiImage_id can be overridden.
	/// </summary>
	public static ShopChestItemFactionOverrides CreateChestDetailsForFaction(this ShopChestItem original)
	{
		ShopChestItemFactionOverrides overrides = new ShopChestItemFactionOverrides()
		{
			name = original.name,
			uiImage_id = original.uiImage_id
		};

		if (Session.HasProfile)
		{
			var faction = Session.Instance.Profile.GetFactionConfig();
			if (faction != null)
			{
				var factionOverrides = ArrayUtils.Find(original.factionOverrides, delegate(ShopChestItemFactionOverrides x)
				{
					return x.faction_id == faction.id;
				});
				if (factionOverrides != null)
				{
					if (!string.IsNullOrEmpty(factionOverrides.name))
					{
						overrides.name = factionOverrides.name;
					}	
					if (!string.IsNullOrEmpty(factionOverrides.uiImage_id))
					{
						overrides.uiImage_id = factionOverrides.uiImage_id;
					}
				}
			}
		}
		return overrides;
	}
}
