using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Shares objects made at run time (decoded textures, masked textures) by id, counting who holds
/// them: each counted Retain must be balanced by a Release, and the last Release destroys the
/// object. A Retain that is not counted only marks the entry as used now.
/// </summary>
public class ResourcePool
{
	private class Entry
	{
		public string Id;
		public Object Resource;
		public int Retains;
		public float LastUsed;
	}

	private readonly Dictionary<string, Entry> byId = new Dictionary<string, Entry>();

	public Object FindRetained(string id)
	{
		Entry entry;
		return id != null && byId.TryGetValue(id, out entry) ? entry.Resource : null;
	}

	public void Retain(string id, Object resource, bool count = true)
	{
		Entry entry;
		if (!byId.TryGetValue(id, out entry) || entry.Resource != resource)
		{
			entry = new Entry { Id = id, Resource = resource };
			byId[id] = entry;
		}
		if (count)
		{
			entry.Retains++;
		}
		entry.LastUsed = Time.realtimeSinceStartup;
	}

	public void Release(Object resource)
	{
		foreach (var entry in byId.Values)
		{
			if (entry.Resource == resource)
			{
				entry.Retains--;
				if (entry.Retains <= 0)
				{
					byId.Remove(entry.Id);
					Object.Destroy(resource);
				}
				return;
			}
		}
	}

	public string GetDebugReportString()
	{
		var report = new StringBuilder("ResourcePool: " + byId.Count + " entries\n");
		foreach (var entry in byId.Values)
		{
			report.AppendFormat("{0} x{1} used {2:0.0}s ago\n", entry.Id, entry.Retains, Time.realtimeSinceStartup - entry.LastUsed);
		}
		return report.ToString();
	}
}
