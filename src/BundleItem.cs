/*
 * Fills one bundle entry with a reward portrait, name, quantity label and optional effect. One
 * Setup overload is for purchase bundle items and shows an "x N" count. The other is for a bare
 * reward: it hides the count and shows the effect only when the reward's currency type matches
 * VFXType.
 */
using UnityEngine;
using com.torvinex.wolf;
using com.torvinex.wolf.config;

/// <summary>
/// Used to show the relevant components of an item offered in an in-app purchase bundle
/// </summary>
public class BundleItem : MonoBehaviour
{
    [SerializeField]
    private PortraitPanelSymbol Portrait;
    [SerializeField]
    private UILabel Name;
    [SerializeField]
    private UILabel XQuantity;
    [SerializeField]
    private GameObject XQuantityHolder;
    [SerializeField]
    private ResourceType VFXType;

    [SerializeField]
    private GameObject ItemVFX;

    public void Setup(InAppPurchaseBundleItem item, int quantity)
    {
        int amount = quantity;

        // The effect starts hidden here, because this overload never shows it.
        GameObjectUtils.SetActiveIfExists(ItemVFX, false);

        Portrait.SetTemplate(item.reward, quantity, true);

        if (item.reward is CurrencyReward)
        {
            var currReward = item.reward as CurrencyReward;
            // For a currency reward the resource amount replaces the passed quantity; with
            // quantity 1 and a resource amount of 500, the label shows 500.
            amount = currReward.resource.amount;
            if (Name != null)
            {
                Name.text = WolfLang.GetName(currReward.resource.type);
            }
        }

        // The label gets null instead of text when the amount is 0 or below, and thousands
        // separators otherwise.
        PopulateUtil.Activate(XQuantity, amount <= 0 ? null : Lang.Tran("x-number", "Number", StringUtils.AddCommasToNumber(amount), "x [Number]"));
        // An amount of exactly 1 still sets the label text, but its holder stays hidden; the
        // holder appears only from 2 up.
        GameObjectUtils.SetActiveIfExists(XQuantityHolder, amount > 1);
    }

    public void Setup(BaseReward reward)
    {
        bool hasVFX = false;

        if (reward is CurrencyReward)
        {
            CurrencyReward currencyReward = reward as CurrencyReward;
            // The null check on resource keeps a currency reward without a resource from enabling
            // the effect.
            hasVFX = currencyReward.resource != null && currencyReward.resource.type == VFXType;
        }

        GameObjectUtils.SetActiveIfExists(ItemVFX, hasVFX);

        Portrait.SetTemplate(reward, 1, true);
        PopulateUtil.Activate(XQuantity, null);
        GameObjectUtils.SetActiveIfExists(XQuantityHolder, false);
    }
}
