/*
 * Caches alliances by id, so shared lookups return the same Alliance and Get returns null for an
 * unknown id. PopulateFromTO with shared false builds a local-only Alliance that is never cached.
 */
using System.Collections.Generic;
using com.torvinex.wolf.model;

public class Alliances
{
	private readonly Dictionary<string, Alliance> alliances = new Dictionary<string, Alliance>();

	public Alliance Get(string allianceId)
	{
		Alliance result;
		this.alliances.TryGetValue(allianceId, out result);
		return result;
	}

	public Alliance GetOrCreate(string allianceId, string allianceName)
	{
		var alliance = this.Get(allianceId);
		if (alliance == null)
		{
			alliance = new Alliance(allianceId, allianceName, localOnly: false);
			this.alliances[allianceId] = alliance;
		}
		return alliance;
	}

	public Alliance PopulateFromTO(AllianceTO to, bool shared = true)
	{
		Alliance alliance = shared ? this.GetOrCreate(to.id, to.name) : new Alliance(to.id, to.name, localOnly: true);
		alliance.PopulateFromTO(to);
		return alliance;
	}
}
