/// <summary>
/// Targeting for a defensive building. It does nothing while Busy, which SetParent enforces in a
/// peaceful setup by adding a busy locker, or while it has no primary ability. While enemies exist,
/// it rechecks after a random delay of 0.2 to 1 second and searches again only if the target is
/// missing, untargetable or out of range and a search cycle is free. FindAndSetTarget scores each
/// entity in range and keeps the best.
/// </summary>
public class EntityNavBuildingDefence : EntityNavigation
{
    // Private members

    private float delayLeft = 0;

    // Public members

	public EntityNavBuildingDefence() : base()
	{
	}
    
	public override void SetParent(TileEntity parent)
	{
		base.SetParent(parent);

		if(World.Setup.IsPeaceful)
		{
			Status.AddBusyLocker(this);
		}
	}
    
	public override void Tick(float deltaTime)
	{		
        if (Busy || Abilities.PrimaryAbility == null) {
            return;
        }
        
        base.Tick(deltaTime);
        
        if (World.Owners.GetEnemyEntitiesCount(AssumedOwner) > 0)
        {
            delayLeft -= deltaTime;
            if(delayLeft <= 0)
            {
                var current = TargetEntity;
                if (current == null || !current.Targetable || !Abilities.IsTargetInRangeForAbility(current, Abilities.PrimaryAbility, false))
                {
                    // delayLeft is only reset when a search runs, so without a free cycle the
                    // check repeats every tick.
                    if(Tiles.HasCycleToSearchEntity())
                    {
                        delayLeft = World.Random.Range(0.2f, 1f);
    				    FindAndSetTarget();
    				}
                }
            }
        }
	}

    protected void FindAndSetTarget()
    {
        var ability = Abilities.PrimaryAbility;
        var preferences = PrimaryPreferences;
        var hasPreference = preferences.Length > 0;

        TileEntity bestEntity = null;
        float bestDistance = float.MaxValue;
        // Score is distance minus a quarter of the threat, and 100 less for a preferred target;
        // the lowest score wins and zero-threat entities are skipped. For example, distance 8 with
        // threat 4 scores 7, while a preferred target at 9 with threat 4 scores -92.
        Tiles.ForEachEntityInRange(CenterPosition, ability.range, (other, distance) =>
        {
            var threat = other.Status.Threat;
            if (threat != 0 && Entity.Abilities.CanCastToTarget(other, ability))
            {
                distance -= threat * 0.25f;

                if (hasPreference && TargetMatchesPreference(other, preferences))
                {
                    distance -= 100f;
                }
                if (distance < bestDistance)
                {
                    bestEntity = other;
                    bestDistance = distance;
                }
            }
            return true;
        }, true, Entity.Position.PhysicalRadius);

        // Called after every scan; Tick checks HasCycleToSearchEntity before starting one.
        Tiles.SearchedEntity();

        SetTargetEntity(bestEntity);
    }
}
