/*
 * Deploy cursor for a battle boost. SetBoost sizes and styles the radius circle from the boost
 * ability's area range, prepares a cast from the offensive owner's entity and links the overlay
 * UI. Each frame, the inherited Update feeds the cursor position to UpdatePosition. That method
 * snaps the position to a deployable spot, collects the eligible targets there and colors the
 * circle by whether any exist.
 */
using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf.config;

public class DeployBoostRadiusView : DeployRadiusView
{
	public Sprite SmallSprite;
	public Sprite BigSprite;
	private CastData castData;
    private BattleBoost boost;

    public void SetBoost(BattleBoost battleBoost)
    {
        boost = battleBoost;
        var castingEntity = TileWorld.Primary.OffensiveOwner.Entity;
        castData = new CastData(castingEntity, castingEntity, Vector3.zero);
        
        // Find the single biggest area
        var radius = 2f;
        // The radius is the largest of 2 and the area range's min and max; min 1 and max 4 give 4,
        // which picks BigSprite because it is at least 3.
        var areaRange = boost.ability.areaRange;
        if (areaRange != null)
        {
            radius = Mathf.Max(radius, Mathf.Max(areaRange.min, areaRange.max));
        }

        SetRange(radius);
        
        if (radius < 3f)
        {
            if(SmallSprite)
                SetSprite(SmallSprite);
        }
        else
        {
            if(BigSprite)
                SetSprite(BigSprite);
        }

        var overlay = GetOrCreateOverlay();
        if (overlay)
        {
            overlay.SetBoost(boost);
        }
        // Called once here so the circle is placed and colored before the first frame.
        Update();
    }

    protected override void UpdatePosition(Vector3 worldPoint, bool valid)
    {
        base.UpdatePosition(worldPoint, valid);

        var modelPoint = worldPoint;
        var deployablePosition = TileWorld.Primary.Inputs.GetDeployablePositionNear((int) modelPoint.x, (int) modelPoint.y, boost);
        var eligibleTargets = deployablePosition != null
            ? FindEligibleTargets(Mathf.RoundToInt(deployablePosition.Value.x), Mathf.RoundToInt(deployablePosition.Value.y))
            : new List<TileEntity>();

        // Valid only if the base check passed, a deployable position exists and that position has
        // at least one eligible target.
        valid &= eligibleTargets.Count > 0 && deployablePosition != null;
        
        SetColor(valid ? new Color(1f, 0.58f, 0f) : new Color(0.5f, 0.5f, 0.5f, 0.6f));
        SetHighlightEntities(eligibleTargets);
    }
    
    private List<TileEntity> FindEligibleTargets(int x, int y)
    {
        // The single castData is reused, and each lookup overwrites its target position.
        castData.TargetPosition.x = x;
        castData.TargetPosition.y = y;
        return BattleBoostHelper.FindEligibleTargets(castData, boost);
    }

    private List<TileEntity> FindTargetableEntities()
    {
        var results = new List<TileEntity>();

        TileWorld.Primary.Entities.ForEachEntity((target) =>
        {
            if (castData.Producer.Abilities.CanCastToTarget(target, boost.ability) && !results.Contains(target))
            {
                results.Add(target);
            }
            
            return true;
        });

        return results;
    }

    public static DeployBoostRadiusView Create(BattleBoost boost)
    {
        var go = ResourceLoader.Instance.LoadInto(WorldView.Current.transform, Config.WorldConfig.deploySpellRadius, Vector3.zero);
        var component = go == null ? null : go.GetComponent<DeployBoostRadiusView>();

        if (component && boost != null)
        {
            component.SetBoost(boost);
        }
        return component;
    }
}
