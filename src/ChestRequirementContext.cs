/*
 * A requirement context that carries a shop chest item, with no profile, target or client context.
 */
using com.torvinex.wolf.config;

public class ChestRequirementContext : RequirementContext
{
    public ShopChestItem ChestItem;

    public ChestRequirementContext(ShopChestItem chestItem) : base(profile: null, target: null, clientContext: null)
    {
        ChestItem = chestItem;
    }
}
