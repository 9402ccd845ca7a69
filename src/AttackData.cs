/*
 * Carries one attack from attacker to target: the damage, type and shake, plus a hit point on the
 * target that GeneratePosition computes. ProduceAttack passes it to the attacker's status, and
 * ReceiveOnTarget passes it to the target's status.
 */
using System;
using UnityEngine;

public class AttackData
{
    public TileEntity Attacker;
    public TileEntity Target;
    public Vector3 Position;
    public float Damage;
    public float RawDamage { get; private set; }
    public string Type;
    public float Shake;

    public string TargetDeathAnimationParameter;
    public bool Inherited;

    public AttackData(TileEntity attacker, TileEntity target, float dmg, string type, float shake)
    {
        Attacker = attacker;
        Target = target;
        // Damage is public and can be changed later, while RawDamage keeps the value given at
        // construction.
        Damage = RawDamage = dmg;
        Type = type;
        Shake = shake;
    }

    public void GeneratePosition()
    {
        Vector3 diff = Attacker.Position.Center - Target.Position.Center;

        // For building targets, unless the attacker's template is a ProjectileTemplate, the hit
        // point is projected onto the building's rectangle. The direction toward the attacker is
        // scaled by the half-extents, and the axis with the larger ratio picks the edge. Example:
        // width 2 and height 4 give half-extents 1 and 2; diff (3,2) gives fx 3 and fy 1, so the
        // offset is (1, 2/3). A zero diff gives the center.
        if (Target.TemplateAsBuilding != null && !(Attacker.Template is com.torvinex.wolf.config.ProjectileTemplate))
        {
            float width  = Target.TemplateAsBuilding.width  * 0.5f;
            float height = Target.TemplateAsBuilding.height * 0.5f;
            float fx = diff.x / width;
            float fy = diff.y / height;
            float ax = Mathf.Abs(fx);
            float ay = Mathf.Abs(fy);
            if (ax > ay)
            {
                Position = Target.Position.Center + new Vector3(Mathf.Sign(fx) * width, diff.y / ax, 0);
            }
            else if (ay > 0)
            {
                Position = Target.Position.Center + new Vector3(diff.x / ay, Mathf.Sign(fy) * height, 0);
            }
            else
            {
                Position = Target.Position.Center;
            }
        }
        else
        {
            // Other targets are hit on a circle of their physical radius, on the side facing the
            // attacker.
            Position = (Target.CenterPosition) + diff.normalized * EntityTemplateCommonUtils.GetPhysicalRadius(Target.Template);
        }
    }

    public void ProduceAttack()
    {
        Attacker.Status.ProduceAttack(this);
    }
    public void ReceiveOnTarget()
    {
        if (Target != null)
        {
            Target.Status.ReceiveAttack(this);
        }
    }
}
