/*
 * Shows a countdown over a tracked building while work remains, then swaps to a ready element that
 * can be clicked to finish. Update polls the remaining time every frame: positive time shows the
 * in-progress element and a formatted label, otherwise it tries to auto-finish and shows the ready
 * element with a highlight key. Clicking ready starts a finish command only if the building
 * reports it can finish.
 */
using System;

using UnityEngine;

using com.torvinex.wolf.config;
using comms;

public class UnderconstructionOverlay : WorldCanvasOverlayUI 
{
	public UILabel TimeLabel;
	
	[SerializeField]
	GameObject inProgress;

	[SerializeField]
	GameObject ready;

	// Use this for initialization
	protected override void Start() 
	{
		base.Start();
		
		GameObjectUtils.SetActiveIfExists(inProgress, true);
		GameObjectUtils.SetActiveIfExists(ready, false);
	}
	
	// Update is called once per frame
	protected void Update () 
	{
		if (TrackingEntity != null)
		{
			EntityBuilding bldg = TrackingEntity.Building;

			// Zero or negative remaining time falls into the ready branch; with no tracked entity
			// both elements are hidden.
			if (bldg.GetTimeRemainingToFinish().TotalSeconds > 0)
			{
				GameObjectUtils.SetActiveIfExists(inProgress, true);
				GameObjectUtils.SetActiveIfExists(ready, false);

				if (TimeLabel)
				{
					TimeLabel.text = DateUtils.CreateFriendlyTimeSpanString(bldg.GetTimeRemainingToFinish(), string.Empty, false);
				}
			}
			else
			{
                bldg.TryAutoFinishWork();

				GameObjectUtils.SetActiveIfExists(inProgress, false);
				GameObjectUtils.SetActiveIfExists(ready, true);

                // highlight the button symbol
                if (bldg.TemplateAsBuilding != null)
				{
                    // The highlight key is the text finish: followed by the building template
                    // name.
                    HighlightsManager.SetHighlightKeyForObject(ready, "finish:" + bldg.TemplateAsBuilding.GetName());
				}
			}
		}
		else
		{
			GameObjectUtils.SetActiveIfExists(inProgress, false);
			GameObjectUtils.SetActiveIfExists(ready, false);
		}
	}

	public void OnReadyClicked()
	{
		if (TrackingEntity != null)
		{
			if (TrackingEntity.Building.CanFinishWork() == true)
			{
                FinishBuildingWorkCommand cmd = new FinishBuildingWorkCommand(TrackingEntity.Building);
				cmd.StartSequence();
			}
		}
	}
	
	public static UnderconstructionOverlay Create(TileEntity entity)
	{
		UnityEngine.Object prefab = ResourceLoader.Instance.Load(Config.UIConfig.underconstructionOverlayUI);
		if (prefab)
		{
			UnderconstructionOverlay obj = WorldView.Current.AddOverlayUiPrefab<UnderconstructionOverlay>(prefab);
			if (obj != null)
			{
				obj.Track(entity);
			}
			else
			{
				Logger.Error(ErrorCodes.ResourceMissing, "Not UnderconstructionOverlayUI.");
			}
			return obj;
		}

		return null;
	}
}
