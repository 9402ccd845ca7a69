/*
 * Finishes troop upgrades when the blacksmith is pressed on the canvas view, but only for the
 * local session's own profile, and adds the blacksmith overlay in canvas worlds.
 */
using UnityEngine;

public class EntityBlacksmith : EntityComponent, EntityInteractable
{
	public EntityBlacksmith()
	{
	}

	public bool PressedOnCanvasView()
	{
		PlayerProfile profile = Owner.PlayerInfo.Profile;
		return (profile == Session.Instance.Profile) && profile.Troops.TryFinishUpgrades();
	}

	public override void PopulateViewComponents(GameObject go)
	{
		if (World.Setup is CanvasWorldSetup)
		{
			BlacksmithOverlay.Create(Entity);
		}
	}
}
