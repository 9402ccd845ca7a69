/*
 * Wraps one inventory entry for the inventory dialog: it shows the reward and its count in a
 * portrait or a table cell and consumes it by queuing a ConsumeInventoryCommand with the profile
 * and the reward. Consume handles chest, currency and battle booster rewards and returns false for
 * any other kind.
 */
using com.torvinex.wolf.model;
using comms;
using com.torvinex.wolf.config;

public class InventoryItem : BaseInventoryItem
{
    protected UserProfile profile;
    protected InventoryItemTO item;
    private BaseReward baseReward;

    public InventoryItem (UserProfile profile, InventoryItemTO item, int sectionIndex, int cellIndex) : base(sectionIndex, cellIndex)
	{
        this.profile = profile;
		this.item = item;
        baseReward = item.reward;
	}

	override public int Count()
	{
		return item.count;
	}

	override public bool Use ()
	{
		return Consume();
	}

	override public bool Consume ()
	{
        // Chests are consumed at once without any check.
        if (item.reward is ChestReward)
	    {
            DoConsume();
            return true;
	    }

        if (item.reward is CurrencyReward 
            && ((CurrencyReward)item.reward).resource != null)
        {
            Resource resource = ((CurrencyReward)item.reward).resource;
            
            int cap = profile.Resources.GetCap(resource.type, false);
            int amount = profile.Resources.Get(resource.type);

            // A cap of -1 means no limit. Example: cap 1,000, held 900, reward 300 gives loss 200
            // and effectiveClaim 100, and the player must pick USE ANYWAY to consume; CANCEL has
            // no action.
            if (cap != -1 && amount + resource.amount > cap)
            {
                string key = "consume-inventory-confirm";
                var dict = new System.Collections.Generic.Dictionary<string, string> ();
                dict.Add("resource", WolfLang.GetName(resource.type));
                dict.Add("rewardAmount", StringUtils.AddCommasToNumber(resource.amount));
                dict.Add("cap", StringUtils.AddCommasToNumber(cap));
                dict.Add("loss", StringUtils.AddCommasToNumber(amount + resource.amount - cap));
                dict.Add("effectiveClaim", StringUtils.AddCommasToNumber(cap - amount));
                string text = Lang.Tran (key, dict, "Are you sure you wish to claim [rewardAmount] [resource] now? You can only store [cap]," +
                                                    " so you would only get [effectiveClaim] and lose [loss].");
                var buttons = new System.Collections.Generic.Dictionary<string, System.Action> ();
                buttons.Add(Lang.Tran("button-useanyway", "USE ANYWAY"), DoConsume);
                buttons.Add(Lang.Tran("button-cancel", "CANCEL"), null);
                BasicDialog.Show(text, buttons);
            }
            else
            {
                DoConsume();
            }

            // Returns true whether or not the player later confirms, so the caller treats the item
            // as used.
            return true;
        }

        if (item.reward is BattleBoosterReward)
        {
            DoConsume();
            return true;
        }

        return false;
	}

    private void DoConsume()
    {
        ConsumeInventoryCommand.CreateAndEnqueue(profile, item.reward);
    }

    public override void Populate(PortraitPanelSymbol portrait)
    {
        portrait.SetTemplate(baseReward, item.count);
    }

    public override void Populate(InventoryCell uiCell)
    {
        uiCell.portrait.SetTemplate(baseReward, item.count);
        uiCell.SetItem(this);
        uiCell.noItemContainer.SetActiveIfExists(false);
        uiCell.itemContainer.SetActiveIfExists(true);
    }

    /// <summary>
    /// Boosts and entries without a reward hide the use button.
    /// </summary>
    public override bool ShouldShowButton()
    {
        if (item == null || item.reward == null || item.reward is BattleBoosterReward)
        {
            return false;
        }

        return true;
    }
}
