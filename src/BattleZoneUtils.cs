/*
 * Rates a battle zone against the player's squad power. The zone's minimum power is scaled by a
 * static skill factor and snapped to a multiple of 25, then divided by the player's power and
 * matched against the ratio bands in the shared difficulty config.
 */
using System;
using UnityEngine;
using com.torvinex.wolf.config;

public static class BattleZoneUtils
{
	static float skillFactor = 1.0f;

	public static BattleDifficultyTemplate GetDifficulty(BattleZoneTemplate zone, PlayerProfile profile, bool useMax = true)
	{
		float power = GetPower(zone);
		return GetDifficulty(power, profile, useMax);
	}

	public static float GetPower(BattleZoneTemplate zone)
	{
		float power = 0f;
		if (zone != null && zone.powerRange != null)
		{
			power = zone.powerRange.min;
			// Divides by the skill factor, then rounds to a multiple of 25: min 130 with factor 1
			// gives 125. Mathf.Round sends halves to even, so 62.5 gives 50.
			if (Math.Abs(skillFactor) > 0.01f) // arbitrary little value
			{
				power /= skillFactor;
			}
			power /= 25f;
			power = Mathf.Round(power);
			power *= 25f;
		}
		return power;
	}

	public static BattleDifficultyTemplate GetDifficulty(float power, PlayerProfile profile, bool useMax = true)
	{
		BattleDifficultyTemplate difficulty = null;

		float playersTotalPower = 0;

		if (profile != null)
		{
			if (profile.Troops != null)
			{
				playersTotalPower += useMax ? profile.Troops.GetMaxSquadPower() : profile.Squads.GetCurrentSquadPower();
			}
		}

		float zoneRelativePower = power / playersTotalPower;

		foreach (var diff in Config.Shared.battleDifficultyConfig)
		{
			bool minPass = false;
			bool maxPass = false;

			// A zero bound leaves that side open. Bounds are inclusive, and the first matching
			// entry in config order wins.
			if (diff.minZoneRelativePower == 0 || diff.minZoneRelativePower <= zoneRelativePower)
				minPass = true;

			if (diff.maxZoneRelativePower == 0 || diff.maxZoneRelativePower >= zoneRelativePower)
				maxPass = true;

			if (maxPass && minPass)
			{
				difficulty = diff;
				break;
			}
		}

		if (difficulty == null)
			Logger.WarnCh("config", "No valid difficulty template for power ratio " + zoneRelativePower + " player power: " + playersTotalPower + " battlezone power: " + power);

		return difficulty;
	}

	public static void SetSkillFactor(float skill)
	{
		skillFactor = skill;
		if (skillFactor == 0)
			skillFactor = 1;
	}
}
