/*
 * Base component that keeps the building charge template it was built with.
 */
using com.torvinex.wolf.config;

public class EntityBuildingCharge : EntityComponent
{
    public EntityBuildingCharge(BuildingCharge chargeTemplate)
    {
        ChargeTemplate = chargeTemplate;
    }

    public BuildingCharge ChargeTemplate { get; private set; }
}
