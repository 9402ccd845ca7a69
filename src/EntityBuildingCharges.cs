/*
 * Tracks a building's charge count, the time charging started and its expiry, and owns the live
 * component for the current charge level. SetCharges is the entry point for every change. It tears
 * down the previous component, plays a sound when the count changes, resolves the template for the
 * new count and computes the expiry. It then cancels a charge that has already expired, creates an
 * adjacent-effect component where the template calls for one, and raises Changed. Tick forwards to
 * that component and, on the user's homeworld, drops the count to zero once server time reaches
 * the expiry. Layout load and save round-trip the count and the start time.
 */
using System;
using UnityEngine;
using com.torvinex.wolf.config;

public class EntityBuildingCharges : EntityComponent 
{
    private bool checkChargeEveryTick;
    private EntityBuildingCharge currentCharge;

    public event Action Changed;

    public int Charges { get; private set; }
    public DateTime ChargedTime { get; private set; }
    public DateTime ChargeExpireTime { get; private set; }

    public override void SetParent(TileEntity parent)
    {
        base.SetParent(parent);
        // On non-homeworld canvas we can skip all of the charge logic because the ChargeBuildingFlowChart is not used on non-homeoworld villages.
        this.checkChargeEveryTick = World.Setup.IsUserHomeworld;
    }

    public override void OnRemoved()
    {
        base.OnRemoved();
        if (currentCharge != null)
        {
            currentCharge.OnRemoved();   
        }
    }

    public override void Tick(float deltaTime)
    {
        base.Tick(deltaTime);
        if (currentCharge != null)
        {
            currentCharge.Tick(deltaTime);
        }

        if (checkChargeEveryTick)
        {
            // A zero duration means the charge never expires here.
            if (currentCharge != null
                && currentCharge.ChargeTemplate.durationSeconds > 0
                && Charges > 0)
            {
                // Expires at or before the tick's server time.
                if (ChargeExpireTime.CompareTo(World.ServerTimeAtTick) <= 0)
                {
                    SetCharges(0, World.ServerTimeAtTick);
                }
            }
        }
    }

    public override void PopulateFromLayoutTO(com.torvinex.wolf.config.LayoutEntity to)
    {
        base.PopulateFromLayoutTO(to);
        var buildingTO = to.building;
        if (buildingTO != null)
        {
            // Loaded state restores silently, without sounds.
            SetCharges(buildingTO.charges, DateUtils.UnixTimeStampToDateTime(buildingTO.chargedTime), false);
        }
        else
        {
            Logger.Warn("No building object!");
        }
    }

    public override void PopulateToLayoutTO(com.torvinex.wolf.config.LayoutEntity to)
    {
        base.PopulateToLayoutTO(to);
        var buildingTO = to.building;

        if (buildingTO == null)
        {
            buildingTO = to.building = new BuildingState();
        }
        
        buildingTO.charges = this.Charges;
        buildingTO.chargedTime = DateUtils.DateTimeToUnixMSTimestamp(this.ChargedTime);
    }

    public TimeSpan GetChargeTimeRemaining()
    {
        if (this.Charges > 0)
        {
            // Can go negative between the expiry time and the Tick that clears the charges.
            return ChargeExpireTime.Subtract(ServerTime.Instance.GetCurrentTime());
        }

        return TimeSpan.Zero;
    }

    public float GetTimeRemianingPercentage()
    {
        var currentCharge = GetCurrentCharge();
        if (currentCharge != null)
        {
            // For example, 300 seconds left of a 600-second charge gives 0.5.
            var remaining = (float) (this.ChargeExpireTime - ServerTime.Instance.GetCurrentTime()).TotalSeconds;
            var total = currentCharge.durationSeconds;
            return remaining / total;
        }

        return 0;
    }
        
    public BuildingCharge GetCurrentCharge()
    {
        var building = this.Entity.TemplateAsBuilding;
        var chargeTemplate = building.charges;
        if (Charges > 0)
        {
            var numCharges = chargeTemplate.Length;
            if (numCharges > 0)
            {
                // A count above the number of templates clamps to the last one. With 2 templates,
                // a count of 1 reads index 0, and counts of 2 or 3 read index 1.
                return chargeTemplate[Mathf.Min(Charges, numCharges) - 1];
            }
        }

        return null;
    }

    public BuildingCharge GetNextChargable()
    {
        var building = this.Entity.TemplateAsBuilding;
        var charges = building.charges;
        BuildingCharge nextCharge = null;
        // The next level's index equals the current count, so a count of 1 with 2 templates offers
        // charges[1].
        if (Charges < charges.Length)
        {
            nextCharge = charges[Charges];
        }
        else if (Charges > 0)
        {
            // The user is already supercharged but if the building has run out of charge we can also 
            // return the base charge as an option
            if (GetChargeTimeRemaining().TotalSeconds < GetCurrentCharge().durationSeconds)
            {
                // At the top level, the top template is offered again as a refresh only once some
                // of its time has run down.
                nextCharge = charges[Charges - 1];
            }
        }

        return nextCharge;
    }

    public void SetCharges(int charges, DateTime startTime, bool playSounds = true)
    {
        // The old component is always torn down, even when the count is unchanged, so a refresh
        // rebuilds it with the new start time.
        if (currentCharge != null)
        {
            currentCharge.OnRemoved();
            currentCharge = null;
        }

        // Zero to zero returns before Changed is raised.
        if (charges == 0 && Charges == 0)
        {
            return;
        }

        if (playSounds && Charges != charges)
        {
            if (charges > 1)
            {
                Sound.PostEvent("cnd_begin_charge_start");
            }
            else if (charges == 1)
            {
                Sound.PostEvent("cnd_begin_overcharge_start");
            }
            else
            {
                Sound.PostEvent("cnd_power_down_start");
            }
        }

        Charges = charges;
        // With no templates, this is null and the count is forced back to zero below.
        var charge = GetCurrentCharge();
        if (charge != null)
        {
            ChargedTime = startTime;
            ChargeExpireTime = startTime.AddSeconds(charge.durationSeconds);

            // An already expired charge zeroes the count and returns without raising Changed;
            // ChargedTime and ChargeExpireTime keep the new values.
            if (charge.durationSeconds > 0 && ChargeExpireTime < ServerTime.Instance.GetCurrentTime())
            {
                // The user has got the refresh with an expired supercharge, cancel
                Charges = 0;
                TileLogger.Log(this, () => "SetCharges " + charges + " was cancelled because it is expired.");
                return;
            }

            // Only adjacent-effect templates get a live component; other templates only set the
            // count and times.
            if (charge is BuildingChargeAdjacentEffect)
            {
                this.currentCharge = new BuildingAdjacentEffectCharge(charge as BuildingChargeAdjacentEffect);
            }
            if (this.currentCharge != null)
            {
                this.currentCharge.SetParent(Entity);
            }
        }
        else
        {
            Charges = 0;
        }
        
        AnnounceChanged();
    }

    private void AnnounceChanged()
    {
        if (Changed != null)
        {
            Changed();
        }
    }

    public String GetChargeButtonText()
    {
        // Text moves from first charge, to overcharge below the top level, to refresh at the top
        // level; otherwise it is null.
        if (Charges == 0 && TemplateAsBuilding.charges.Length > 0)
        {
            return Lang.Tran("building-charge", "Charge");
        }
        if (Charges > 0 && Charges < TemplateAsBuilding.charges.Length)
        {
            return Lang.Tran("building-charge2", "Over Charge");
        }
        if (Charges > 0 && TemplateAsBuilding.charges.Length == Charges && GetNextChargable() != null)
        {
            return Lang.Tran("building-refreshcharge", "Refresh Charge");
        }
        return null;
    }

    private string GetCostString()
    {
        var nextChargable = GetNextChargable();
        // Only the first cost entry is shown; with no next template or no costs, the result is
        // empty.
        return nextChargable != null && nextChargable.costs.Length > 0
                   ? nextChargable.costs[0].GetString()
                   : string.Empty;
    }

    public override void PopulateViewComponents(GameObject go)
    {
        base.PopulateViewComponents(go);
        // The overlay is made only on the user's homeworld, matching the per-tick expiry check.
        if (World.Setup.IsUserHomeworld)
        {
            ChargeBuildingOverlay.Create(Entity);
        }
    }
}
