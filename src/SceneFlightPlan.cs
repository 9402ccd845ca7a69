using System;
using com.torvinex.wolf.config;
using UnityEngine;

/// <summary>
/// Helper class to store needed data while switching between unity scenes
/// </summary>
public class SceneFlightPlan
{
	public SceneFlightPlan()
	{
	}

	public SceneData From { get; private set; }
	public SceneData To { get; private set; }

	/// <summary>
	/// The old destination becomes From. On the first call From is null, since To starts unset.
	/// </summary>
	public void SwitchDestination(SceneType target)
	{
		From = To;
		To = new SceneData { Type = target };
	}

	public class SceneData
	{
		public SceneType Type;
		public TileWorld World;
		public CampaignGroup Campaign;
	}
}
