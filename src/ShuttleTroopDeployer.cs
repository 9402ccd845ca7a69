using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

/// <summary>
/// Sits on a shuttle entity: when the player deploys a troop that this shuttle carries, the
/// shuttle is sent to land where that troop comes down.
/// </summary>
public class ShuttleTroopDeployer : EntityComponent
{
	private ShuttleTemplate shuttle;

	public void SetShuttle(ShuttleTemplate shuttle)
	{
		this.shuttle = shuttle;
	}

	public override void SetParent(TileEntity parent)
	{
		base.SetParent(parent);
		World.InputProcessor.OnPreProcess -= HandleInput;
		World.InputProcessor.OnPreProcess += HandleInput;
	}

	public override void OnRemoved()
	{
		base.OnRemoved();
		World.InputProcessor.OnPreProcess -= HandleInput;
	}

	void HandleInput(PlayerInputTO input)
	{
		if (input.deployTroop == null || World.AttackerState == null) {
			return;
		}
		TroopShuttle carrier = World.AttackerState.GetShuttleForTroop(input.deployTroop.troopId);
		ShuttleNavigation navigation = Navigation as ShuttleNavigation;
		if (carrier != null && carrier.template == shuttle && navigation != null) {
			navigation.SetupForTroopDeploy(input.deployTroop.x, input.deployTroop.y);
		}
	}
}
