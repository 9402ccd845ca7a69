/*
 * Shows the deploy-zone object while the user is attacking and troops remain undeployed, then
 * hides it and stops checking until WorldChanged resets the latch.
 */
using UnityEngine;

public class WorldDeployabilityAsset : WorldDependent {
	private BattleDirector battleDirector = null;
	public GameObject DeployZoneAsset = null;

	private bool done = false;

	private void Awake() {
	}

	public void WorldChanged() {
		if(World != null) {
			battleDirector = World.FindComponent<BattleDirector>();
			done = false;
			Hide();
		}
	}

	public void Show()
	{
		if(DeployZoneAsset != null) {
			DeployZoneAsset.SetActive(true);
		}
	}

	public void Hide()
	{
		if(DeployZoneAsset != null) {
			DeployZoneAsset.SetActive(false);
		}
	}

	void Update () {
		if(!WorldView.IsReady()) {
			return;
		}

		if(battleDirector != null && !done) {
			bool showDeployMap = battleDirector.UserOnAttack && !battleDirector.AreAllTroopsDeployed();
			if(showDeployMap) {
				Show();
			} else {
				// Once hidden here, the zone is not shown again for this world.
				done = true;
				Hide();
			}
		}
	}
}
