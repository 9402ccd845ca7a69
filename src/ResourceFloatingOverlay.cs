/*
 * Floats a resource icon and amount up from a tile entity, as HarvestBuildingOverlay does after a
 * harvest. AnimateFor tracks the entity, sets the symbol, and runs the base class's float-up
 * animation on it.
 */
using UnityEngine;
using com.torvinex.wolf.config;
public class ResourceFloatingOverlay : WorldTrackingUI
{
    [SerializeField]
    private ResourceAmountSymbol resource;

    public void AnimateFor(TileEntity entity, ResourceType resType, int amount)
    {
        Track(entity);

        if (resource)
        {
            resource.Set(resType, amount, false);
            DoFloatUpAnimation(resource.transform);
        }
    }
}
