/*
 * Casts a healer technique without driving any movement here. It picks a target near the chosen
 * point, waits delayBeforeSpawning, then casts the technique's ability at in-range, castable
 * targets, up to maxNumCasts times. Each finished cast adds its target to targetsCast, which later
 * searches exclude, and then searches near the healer. IsComplete waits for the cast count and for
 * delayAfterSpawning to run out.
 */
using com.torvinex.wolf.config;
using UnityEngine;
using System.Collections.Generic;

public class EntityHealerNavigation : TechniqueNavigation
{
    // Private members ---------------------------------------------------------------------

    private int castsDone = 0;
    private TechniqueHealer technique;
    /// <summary>
    /// Targets already cast on; passed to every search so none is picked twice.
    /// </summary>
    private List<TileEntity> targetsCast;
    private float startCountdown;
    private float endCountdown;

    //------------------------------------------------------------------------------------------

    public EntityHealerNavigation()
        : base()    
    {
    }

    //---------------------------------------------------------------------------------------

    public override bool IsComplete()
    {        
        return castsDone >= technique.maxNumCasts && endCountdown <= 0;
    }

    //---------------------------------------------------------------------------------------

    public override void StartTechnique(Vector2 targetPos, TechniqueTemplate tech)
    {
        base.StartTechnique(targetPos, tech);

        targetsCast = new List<TileEntity>();

        technique = tech as TechniqueHealer;

        FindSpecialAttackTarget(targetPos);

        startCountdown = technique.delayBeforeSpawning;
        endCountdown = technique.delayAfterSpawning;

    }

    //---------------------------------------------------------------------------------------

    public override void EndTechnique()
    {
        
    }

    //---------------------------------------------------------------------------------------

    public override void Tick(float deltaTime)
    {
        if(startCountdown >= 0)
        {
            startCountdown -= deltaTime;
        }

        // The end delay only counts down once the cast limit is reached.
        if (castsDone >= technique.maxNumCasts && endCountdown >= 0)
        {
            endCountdown -= deltaTime;
        }

        ApplyNavigation(deltaTime);
    }

    //---------------------------------------------------------------------------------------

    protected override void ApplyNavigation(float deltaTime)
    {
        if(!Busy)
        {
			// A search that finds nothing counts as a cast. With nobody to target and maxNumCasts
			// 3, the limit is reached after three non-busy ticks, and the end delay starts.
			if(TargetEntity == null || !TargetEntity.Targetable)
			{
	            FindSpecialAttackTarget(Entity.CenterPosition);

                if(TargetEntity == null)
                {
                    castsDone++;
                }
			}

            // Casting also waits for startCountdown to reach zero and stops once castsDone reaches
            // maxNumCasts.
            if(castsDone < technique.maxNumCasts && TargetEntity != null && Entity.Abilities.IsTargetInRangeForAbility(TargetEntity, technique.abilityToCast) && Entity.Abilities.CanCastToTarget(TargetEntity, technique.abilityToCast) && startCountdown <= 0)
            {
                Entity.Abilities.CastCustomAbility(technique.abilityToCast, new CastData(Entity, TargetEntity, TargetEntity.CenterPosition), OnCastFinished);
            }
        }
    }

    //------------------------------------------------------------------------------------------

    private void OnCastFinished(AbilityState ability, CastData cast)
    {
        targetsCast.Add(cast.Target);
        castsDone++;

        // The target is cleared before searching again so the next cast goes to someone new.
        SetTargetEntity(null);
        FindSpecialAttackTarget(Entity.CenterPosition);
    }

    //---------------------------------------------------------------------------------------

    private void FindSpecialAttackTarget(Vector3 position)
    {
        var targ = FindTargetForAbility(technique.abilityToCast, 0, true, position, targetsCast);

        SetTargetEntity(targ);

        if(TargetEntity != null)
        {
            targetPosition = TargetEntity.CenterPosition;
        }
    }
}
