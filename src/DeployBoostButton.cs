using UnityEngine;
using com.torvinex.wolf.config;

/// <summary>
/// Deploy button for the battle boost chosen in the deployer. A deploy records a boost input at
/// the nearest place the boost may go; the boost is spent when the world processes that input.
/// </summary>
public class DeployBoostButton : BattleDeployButton
{
	private TileWorld world;
	private BattleBoost boost;

	public void SetBoost(TileWorld world, BattleBoost boost)
	{
		this.world = world;
		this.boost = boost;
		SetText(Lang.Tran(boost.name));
	}

	public override bool CanDeploy()
	{
		return boost != null && world != null && world.AttackerState != null && world.AttackerState.CanSpendBoost();
	}

	public override DeployRadiusView CreateRadiusView()
	{
		return CanDeploy() ? DeployBoostRadiusView.Create(boost) : null;
	}

	public override bool TryDeploy(Vector2 tile, bool withVisualisation)
	{
		if (!CanDeploy())
		{
			return false;
		}

		Vector2? position = world.Inputs.GetDeployablePositionNear(tile.x, tile.y, boost);
		if (position == null)
		{
			return false;
		}

		world.InputProvider.AddBoostDeploy(Mathf.RoundToInt(position.Value.x), Mathf.RoundToInt(position.Value.y), boost);
		return true;
	}
}
