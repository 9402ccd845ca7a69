/// <summary>
/// Preview ring for dragging a troop from its template onto the battlefield. It uses a fixed range
/// of 2.5 and snaps the preview point to the nearest deployable position, marking the spot invalid
/// when there is none. A TroopEntranceVisualiser follows valid snapped points, except on
/// low-performance devices. Deploying posts the troop's deploy sound.
/// </summary>
public class DeployTroopRadiusView : DeployRadiusView
{
	private TroopEntranceVisualiser visualiser;

	private com.torvinex.wolf.config.TroopTemplate troop;

	private UnityEngine.Vector3 lastPoint = new UnityEngine.Vector3(-1f, -1f, 0f);

	public void SetTroop(com.torvinex.wolf.config.TroopTemplate troopTemplate)
	{
		troop = troopTemplate;
		SetRange(2.5f);
		// Update runs right away instead of waiting for the next frame.
		Update();
	}

	protected override void UpdatePosition(UnityEngine.Vector3 worldPoint, bool valid)
	{
		// Hiding and showing happen before the null-troop check, so the visualiser follows UI
		// blocking even without a troop.
		if (RootUI.IsTouchBlockedByUI(false))
		{
			if (visualiser != null)
			{
				visualiser.Hide();
			}
		}
		else if (visualiser != null)
		{
			visualiser.Show();
		}
		if (troop == null)
		{
			return;
		}
		UnityEngine.Vector3 previewPoint = worldPoint;
		// Coordinates are truncated toward zero before the lookup, so a pointer at (3.7, -0.4)
		// queries (3, 0).
		System.Nullable<UnityEngine.Vector2> deployablePositionNear = TileWorld.Primary.Inputs.GetDeployablePositionNear((float)(int)previewPoint.x, (float)(int)previewPoint.y, troop);
		// A spot with no deployable position nearby is invalid even if the base found it valid.
		valid &= deployablePositionNear.HasValue;
		if (deployablePositionNear.HasValue)
		{
			UnityEngine.Vector2 value = deployablePositionNear.Value;
			previewPoint.x = value.x;
			previewPoint.y = deployablePositionNear.Value.y;
		}
		base.UpdatePosition(worldPoint, valid);
		SetColor((!valid) ? new UnityEngine.Color(0.5f, 0.5f, 0.5f, 0.6f) : UnityEngine.Color.white);
		if (lastPoint != previewPoint)
		{
			lastPoint = previewPoint;
			// The visualiser is created or moved only for valid spots, even though lastPoint
			// updates either way.
			if (valid)
			{
				UpdateVisualisation(lastPoint);
			}
		}
	}

	private void UpdateVisualisation(UnityEngine.Vector3 pos)
	{
		if (visualiser == null)
		{
			// Low-performance devices never get an entrance visualiser, so Cancelled and Deployed
			// skip it.
			if (!WolfDevice.IsLowPerformance)
			{
				UnityEngine.GameObject original = ResourceLoader.Instance.Load(Config.UIConfig.troopEntranceVisualiser) as UnityEngine.GameObject;
				if (original != null)
				{
					UnityEngine.GameObject instance = UnityEngine.Object.Instantiate(original);
					visualiser = instance.GetComponent<TroopEntranceVisualiser>();
					visualiser.SetTroopTemplate(troop);
					visualiser.SetDeployPosition(pos);
				}
			}
		}
		else
		{
			visualiser.SetDeployPosition(pos);
		}
	}

	public override void Cancelled()
	{
		if (visualiser != null)
		{
			visualiser.Cancelled();
		}
		base.Cancelled();
	}

	public override void Deployed()
	{
		if (visualiser != null)
		{
			visualiser.Deployed();
		}
		// The sound is posted before the base handles the deploy.
		TriggerSoundEvent();
		base.Deployed();
	}

	public static DeployTroopRadiusView Create(com.torvinex.wolf.config.TroopTemplate troopTemplate)
	{
		UnityEngine.GameObject radiusObject = ResourceLoader.Instance.LoadInto(WorldView.Current.transform, Config.WorldConfig.deployTroopRadius, UnityEngine.Vector3.zero);
		DeployTroopRadiusView deployTroopRadiusView = (!radiusObject) ? null : radiusObject.GetComponent<DeployTroopRadiusView>();
		// A null template skips SetTroop, leaving the range unset and making UpdatePosition return
		// after toggling the visualiser.
		if ((bool)deployTroopRadiusView && troopTemplate != null)
		{
			deployTroopRadiusView.SetTroop(troopTemplate);
		}
		return deployTroopRadiusView;
	}

	private void TriggerSoundEvent()
	{
		if (troop != null)
		{
			string troopDeploySoundEvent = TroopUtils.GetTroopDeploySoundEvent(troop);
			// No sound is posted when the troop has no deploy sound name.
			if (!string.IsNullOrEmpty(troopDeploySoundEvent))
			{
				Sound.PostEvent(troopDeploySoundEvent, null, false);
			}
		}
	}
}
