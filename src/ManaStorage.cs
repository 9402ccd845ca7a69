using System;

/// <summary>
/// The mana a defensive building holds. As the building loses health it gives off the share of
/// its mana that the lost health stands for, and what is left when it is killed; the world's
/// mana-aware components (the attacker state, absorbing effects) take it.
/// </summary>
public class ManaStorage : EntityComponent
{
	private readonly int totalMana;
	public int StoredMana { get; private set; }

	public ManaStorage(int mana)
	{
		totalMana = StoredMana = mana;
	}

	public override void SetParent(TileEntity parent)
	{
		base.SetParent(parent);
		Status.HealthChanged -= HandleHealthChanged;
		Status.HealthChanged += HandleHealthChanged;
		Status.Killed -= HandleKilled;
		Status.Killed += HandleKilled;
	}

	public override void OnRemoved()
	{
		base.OnRemoved();
		Status.HealthChanged -= HandleHealthChanged;
		Status.Killed -= HandleKilled;
	}

	void HandleHealthChanged(EntityStatus status)
	{
		// What stays is the share of the mana that the remaining health stands for, rounded up, so
		// the last point of mana only goes with the building.
		GiveOff(StoredMana - (int)Math.Ceiling(totalMana * status.HealthRatio));
	}

	void HandleKilled(EntityStatus status)
	{
		GiveOff(StoredMana);
	}

	void GiveOff(int mana)
	{
		if (mana <= 0) {
			return;
		}
		StoredMana -= mana;
		World.ForEachComponent<ManaAwareWorldComponent>(w => w.GiveOffMana(Entity, mana));
	}
}
