/*
 * Keeps a per-player map of named integer markers, either rooster enum values or troop-viewed
 * flags under a prefix. It is rebuilt from the profile TO and sent whole to the server through
 * UpdateRoostersCommand when a value changes.
 */
using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using UnityEngine;

public class UserRoosterData : PlayerComponent
{
	/// <summary>
	/// Stays null until PopulateFromTO runs; each setter creates it on demand, so they work before
	/// a load.
	/// </summary>
	private Dictionary<string, int> roosterData = null; //unixtime in (milli or second) units

	private const string TROOP_VIEWED_PREFIX = "vt_";

	public UserRoosterData() { }

	public override void PopulateFromTO(PlayerTO to)
	{
		base.PopulateFromTO(to);
		// The map is rebuilt from scratch on every load, dropping entries set locally before it.
		roosterData = new Dictionary<string, int>();
		if (to.profileExtra != null && to.profileExtra.roosterData != null)
		{
			foreach (var ud in to.profileExtra.roosterData)
			{
				try
				{
					// Troop-viewed keys are kept as they are; every other key must parse as
					// RoosterType.
					if (ud.roosterId.StartsWith(TROOP_VIEWED_PREFIX))
					{
						roosterData[ud.roosterId] = ud.roosterValue;
					}
					else
					{
						var rooster = (RoosterType)Enum.Parse(typeof(RoosterType), ud.roosterId);
						// Stored under the enum's name, so setters and getters, which key by
						// ToString, find it.
						roosterData[rooster.ToString()] = ud.roosterValue;
					}
				}
				catch (Exception e)
				{
					// A key that fails to parse is logged and skipped, and the rest of the list
					// still loads.
					Logger.ErrorCh("UI", ErrorCodes.RoosterError,
						"Error trying to parse rooster " + ud.roosterId + ": " + e);
				}
			}
		}
	}

	private void SaveRoosters()
	{
		// Sends the whole map, not just the changed entry.
		comms.UpdateRoostersCommand.TryCreateAndEnqueue(roosterData);
	}

	public void SetRoosterToCurrentTime(RoosterType rooster, bool andSave = true)
	{
		if (roosterData == null)
		{
			roosterData = new Dictionary<string, int>();
		}

		// Stored as Unix seconds, which GetRoosterValueAsTime converts back.
		roosterData[rooster.ToString()] = DateUtils.DateTimeToUnixMSTimestampSeconds(ServerTime.Instance.GetCurrentTime());

		if (andSave)
		{
			SaveRoosters();
		}
	}

	public DateTime GetRoosterValueAsTime(RoosterType rooster)
	{
		if (roosterData != null && roosterData.ContainsKey(rooster.ToString()))
		{
			return DateUtils.UnixTimeStampSecondsToDateTime(roosterData[rooster.ToString()]);
		}
		// Missing markers read as the Unix epoch.
		return DateUtils.UnixTimeStampToDateTime(0);
	}

	public void SetRoosterCount(RoosterType rooster, int count, bool andSave = true)
	{
		if (roosterData == null)
		{
			roosterData = new Dictionary<string, int>();
		}

		// Writes and sends only when the value actually changes, so repeated calls with the same
		// count queue no commands.
		if (!roosterData.ContainsKey(rooster.ToString()) || roosterData[rooster.ToString()] != count)
		{
			roosterData[rooster.ToString()] = count;
			if (andSave)
			{
				SaveRoosters();
			}
		}
	}

	public int GetRoosterValue(RoosterType rooster)
	{
		if (roosterData != null && roosterData.ContainsKey(rooster.ToString()))
		{
			return roosterData[rooster.ToString()];
		}
		return 0;
	}

	public bool HasTroopBeenViewed(string id)
	{
		return roosterData != null &&
			roosterData.ContainsKey(TROOP_VIEWED_PREFIX + id) &&
			roosterData[TROOP_VIEWED_PREFIX + id] > 0;
	}

	public void SetTroopViewed(string id, bool andSave = true)
	{
		if (roosterData == null)
		{
			roosterData = new Dictionary<string, int>();
		}
		var key = TROOP_VIEWED_PREFIX + id;

		// Viewed is stored as 1; an existing 1 is left as is and not re-sent.
		if (!roosterData.ContainsKey(key) || roosterData[key] != 1)
		{
			roosterData[key] = 1;
			if (andSave)
			{
				SaveRoosters();
			}
		}
	}
}
