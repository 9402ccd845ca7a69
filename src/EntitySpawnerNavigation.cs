/*
 * Casts a spawning ability once the target is in range and castable. The cast point lies
 * distanceFromSpawner units from the caster toward the target, and the finish callback marks the
 * technique complete. Troops spawned by that ability receive a minion component that starts at the
 * caster's center and uses the technique's travel speed and activation time. Nothing here moves
 * the caster.
 */
using com.torvinex.wolf.config;
using UnityEngine;

public class EntitySpawnerNavigation : TechniqueNavigation {

    private bool doneSpecialAttack;
    private TechniqueSpawner technique;

    public override bool IsComplete() {
        return doneSpecialAttack;
    }
	
    public override void SetParent(TileEntity parent)
    {
	    base.SetParent(parent);
	    // Listens to the parent's spawn event so new troops can be given their minion behaviour.
	    parent.OnSpawnedEntity += Parent_OnSpawnedEntity;
    }

    private void Parent_OnSpawnedEntity(TileEntity spawned) {
        // Only troops listed in the ability's spawnTroops get the minion component.
        if (technique.abilityToCast != null && ArrayUtils.Contains(technique.abilityToCast.spawnTroops, spawned.TemplateAsTroop)) {
            spawned.AddComponent(new EntityMinion() {
                Origin = Entity.CenterPosition,
                TravelSpeed = technique.travelSpeed,
                ActivationTime = technique.activationTime
            });
        }
    }

    public override void StartTechnique(Vector2 targetPos, TechniqueTemplate tech) {
        base.StartTechnique(targetPosition, tech);
        this.technique = tech as TechniqueSpawner;
        FindSpecialAttackTarget(targetPos);
    }

    public override void EndTechnique() {

    }

    public override void Tick(float deltaTime) {
        this.ApplyNavigation(deltaTime);
    }

    protected override void ApplyNavigation(float deltaTime) {
        if (!doneSpecialAttack) {
            if (TargetEntity == null || !TargetEntity.Targetable) {
                FindSpecialAttackTarget(Entity.CenterPosition);
            }
            // Retries every tick until the cast completes, and first replaces a lost target.
            if (TargetEntity != null && Entity.Abilities.IsTargetInRangeForAbility(TargetEntity, technique.abilityToCast) && Entity.Abilities.CanCastToTarget(TargetEntity, technique.abilityToCast)) {
                Entity.Position.FacePosition(TargetEntity.CenterPosition);
                // For example, a distanceFromSpawner of 2 puts the cast point 2 units from the
                // caster toward the target, with z forced to 0.
                var casterPosition = Entity.CenterPosition + (TargetEntity.CenterPosition - Entity.CenterPosition).normalized * technique.distanceFromSpawner;
                casterPosition.z = 0;
                Entity.Abilities.CastCustomAbility(technique.abilityToCast, CreateCastData(Entity, TargetEntity, casterPosition), OnCastFinished);
            }
        }
    }

    private void OnCastFinished(AbilityState ability, CastData cast) {
        doneSpecialAttack = true;
    }

    private void FindSpecialAttackTarget(Vector3 position) {
        var target = FindTargetForAbility(technique.abilityToCast, 0, true, position);

        this.SetTargetEntity(target);
        if (TargetEntity != null) {
            targetPosition = TargetEntity.CenterPosition;
        }
    }
}
