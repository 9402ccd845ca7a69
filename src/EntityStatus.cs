using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;

/// <summary>
/// Health, threat and the busy and targetable locks of an entity. Health starts at the template's
/// hp times the owner's MaxHealthMultiplier. Attacks pass through the entity's effects before
/// they take health off; at 0 health the entity is killed and removed.
/// </summary>
public class EntityStatus : EntityComponent
{
	public enum HighlightMode { None, Targeted, Targetable }
	public enum HighlightTargeter { None, Troop, Technique }

	public event Action<EntityStatus> HealthChanged;
	public event Action<EntityStatus> Killed;
	public event Action<EntityStatus, AttackData> ReceivedAttack;
	public event Action<ManaDisplayable> ManaDisplayDelegateChanged;
	public event Action<TileEntity, HighlightMode, HighlightTargeter> TargetedFromUIChanged;

	public float Health { get; private set; }
	public float MaxHealth { get; private set; }
	public float Threat;
	public bool Dead { get; private set; }

	private readonly List<object> busyLockers = new List<object>();
	// Starts at one: an entity can be targeted until something releases it.
	private int targetableRetainCount = 1;
	private ManaDisplayable manaDisplay;

	public EntityStatus(EntityTemplate template)
	{
		Health = MaxHealth = template.hp;
		Threat = template.GetThreat();
	}

	public override void SetParent(TileEntity parent)
	{
		bool first = Entity == null;
		base.SetParent(parent);
		if (first && parent.Owner != null && parent.Owner.MaxHealthMultiplier != 1f) {
			Health = MaxHealth = MaxHealth * parent.Owner.MaxHealthMultiplier;
		}
	}

	public bool Alive {
		get {
			return !Dead;
		}
	}

	/// <summary>
	/// 1 for an entity without health.
	/// </summary>
	public float HealthRatio {
		get {
			return MaxHealth > 0 ? Health / MaxHealth : 1f;
		}
	}

	/// <summary>
	/// The health attackers may aim at: none while the entity is held untargetable.
	/// </summary>
	public float TargetableHealth {
		get {
			return targetableRetainCount > 0 ? Health : 0f;
		}
	}

	public void RetainTargetable()
	{
		++targetableRetainCount;
	}

	public void ReleaseTargetable()
	{
		--targetableRetainCount;
	}

	public override bool Busy {
		get {
			return busyLockers.Count > 0;
		}
	}

	/// <summary>
	/// Busy with something other than the given locker.
	/// </summary>
	public bool BusyFor(object locker)
	{
		for (int i = 0; i < busyLockers.Count; i++) {
			if (busyLockers[i] != locker) {
				return true;
			}
		}
		return false;
	}

	public void AddBusyLocker(object locker)
	{
		if (!busyLockers.Contains(locker)) {
			busyLockers.Add(locker);
		}
	}

	public void RemoveBusyLocker(object locker)
	{
		busyLockers.Remove(locker);
	}

	public ManaDisplayable ManaDisplay {
		get {
			return manaDisplay;
		}
		set {
			if (manaDisplay != value) {
				manaDisplay = value;
				if (ManaDisplayDelegateChanged != null) {
					ManaDisplayDelegateChanged(value);
				}
			}
		}
	}

	public void AddMaxhealth(float amount)
	{
		MaxHealth += amount;
		if (Alive) {
			SetHealth(Health + amount);
		}
	}

	/// <summary>
	/// Health is kept within 0 and MaxHealth; reaching 0 kills the entity.
	/// </summary>
	public void SetHealth(float health)
	{
		if (Dead) {
			return;
		}
		float newHealth = Math.Max(0f, Math.Min(health, MaxHealth));
		if (newHealth != Health) {
			Health = newHealth;
			if (HealthChanged != null) {
				HealthChanged(this);
			}
		}
		if (Health <= 0) {
			Kill();
		}
	}

	private void Kill()
	{
		Dead = true;
		if (Killed != null) {
			Killed(this);
		}
		Owner.OnOwnedEntityKilled(Entity);
		Entity.Remove();
	}

	/// <summary>
	/// Told when an ability starts its cast at this entity, before any damage lands; the status
	/// itself changes only once the attack is received.
	/// </summary>
	public void ReactToAttackStart(CastData castData, AbilityTemplate ability)
	{
	}

	/// <summary>
	/// An attack this entity makes: scaled by the damageMultiplier of the entity and of its parents
	/// (a projectile hits as hard as the troop that fired it; at most 50 links, as for effects),
	/// changed by its own effects, then delivered to the target.
	/// </summary>
	public void ProduceAttack(AttackData attack)
	{
		float multiplier = 1f;
		TileEntity producer = Entity;
		for (int links = 50; producer != null && links > 0; producer = producer.ParentEntity, links--) {
			multiplier *= producer.Template.damageMultiplier;
		}
		attack.Damage *= multiplier;
		Effects.ModifyProduceAttack(attack);
		attack.ReceiveOnTarget();
	}

	/// <summary>
	/// The entity's effects change the attack first; what damage is left then comes off health.
	/// </summary>
	public void ReceiveAttack(AttackData attack)
	{
		if (Dead) {
			return;
		}
		Effects.ModifyReceiveAttack(attack);
		if (ReceivedAttack != null) {
			ReceivedAttack(this, attack);
		}
		Owner.OnOwnedEntityReceivedAttack(attack);
		if (attack.Damage != 0 && MaxHealth > 0) {
			SetHealth(Health - attack.Damage);
		}
	}
}
