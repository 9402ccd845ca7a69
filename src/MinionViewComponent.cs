/*
 * Animates a minion flying from its origin to its entity along a parabola with focus height 3,
 * keeping the troop view disabled for the flight. Update retargets the path to the entity's
 * current centre each frame. It fires the landing animation once in the last half second. When
 * travel time runs out, it hands control back to the troop view and disables itself.
 */
using com.torvinex.wolf.config;
using UnityEngine;

public class MinionViewComponent : ViewComponent
{
    private const float LAND_TIME = 0.5f;

    private ProjectilePath path;
    private EntityMinion minion;
    private float travelTimeLeft;
    private TroopViewComponent troopView;
    private bool isLanding;

    public override void OnInit()
    {
        base.OnInit();
        this.troopView = base.GetComponent<TroopViewComponent>();
        if (this.troopView != null)
        {
            this.troopView.enabled = false;
        }
        this.minion = base.Entity.FindComponent<EntityMinion>();
        if (this.minion != null)
        {
            base.transform.position = TileViewUtils.ModelToView(this.minion.Origin);
            ProjectilePathParabolic path = new ProjectilePathParabolic();
            path.SetFocusHeight(3f);
            path.Init(this, this.minion.Origin, base.Entity.CenterPosition, null);
            this.path = path;
            // Update sets the facing itself, so the path does not rotate the transform.
            this.path.dontApplyRotation = true;
            this.travelTimeLeft = this.minion.TravelTime;
            this.Entity.TriggerAnimationEvent("MinionSpin");
        }
    }

    private void Update()
    {
        if ((this.minion != null) && (this.Entity != null))
        {
            Vector3 vector = base.transform.position - this.Entity.ViewPosition;
            vector.y = 0f;
            // A zero vector has no direction, so the current facing is kept.
            if (vector != Vector3.zero)
            {
                base.transform.forward = vector;
            }
            this.path.UpdateTargetPosition(this.Entity.CenterPosition);
            this.path.Tick(this.minion.TravelTime, this.travelTimeLeft, this.Entity);
            this.travelTimeLeft -= Time.deltaTime;
            // isLanding keeps MinionLand from firing again on later frames.
            if (!this.isLanding && (this.travelTimeLeft < LAND_TIME))
            {
                this.Entity.TriggerAnimationEvent("MinionLand");
                this.isLanding = true;
            }
            if (this.travelTimeLeft <= 0f)
            {
                if (this.troopView != null)
                {
                    this.troopView.enabled = true;
                }
                // Disabling this component stops Update, so the handover happens once.
                base.enabled = false;
            }
        }
    }
}
