/*
 * Puts up to three button variants and up to two cost displays behind one click callback.
 * SetupCosts picks the active button from the use, shows one or two costs or a skip amount, and
 * leaves only that button active. Clicks from any variant reach the Clicked delegate through
 * HandleClick, since Awake wires every variant to it.
 */
using System;
using com.torvinex.wolf.config;
using UnityEngine;

public class MultiCostButton : MonoBehaviour, Symbolic
{
    /// <summary>
    /// Regular and Skip both use NormalButton. Skip instead writes the amount to SkipAmountLabel
    /// and shows the skip assets in place of the cost symbol.
    /// </summary>
    public enum ButtonUse
    {
        Regular,
        Skip,
        Free,
        Claim
    }

    public Action<ButtonSymbol> Clicked;
    [SerializeField]
    private ButtonSymbol NormalButton;
    [SerializeField]
    private ButtonSymbol FreeButton;
    [SerializeField]
    private ButtonSymbol ClaimButton;
    [SerializeField]
    private ResourceAmountSymbol InternalOneCostResource;
    [SerializeField]
    private ResourceAmountSymbol InternalTwoCostResourceOne;
    [SerializeField]
    private ResourceAmountSymbol InternalTwoCostResourceTwo;
    [SerializeField]
    private UILabel SkipAmountLabel;
    [SerializeField]
    private GameObject SkipAssets;
    [SerializeField]
    private GameObject RegularAssets;

    private ButtonSymbol activeButton;

    public void Awake()
    {
        if (NormalButton)
        {
            NormalButton.ResetOnClick(HandleClick);
        }

        if (FreeButton)
        {
            FreeButton.ResetOnClick(HandleClick);
        }

        if (ClaimButton)
        {
            ClaimButton.ResetOnClick(HandleClick);
        }
    }

    public void SetupCosts(Resource[] costs, ButtonUse buttonUse)
    {
        // A value outside the four cases leaves activeButton as it was.
        switch (buttonUse)
        {
            case ButtonUse.Regular:
                activeButton = NormalButton;
                break;
            case ButtonUse.Skip:
                activeButton = NormalButton;
                break;
            case ButtonUse.Free:
                activeButton = FreeButton;
                break;
            case ButtonUse.Claim:
                activeButton = ClaimButton;
                break;
        }

        // No costs hide every symbol. One cost shows the single symbol, or under Skip only writes
        // its amount to the label. Two or more show the pair, and any entry past the second is
        // ignored.
        if (costs == null || costs.Length == 0)
        {
            SetUpResourceSymbolVisibility(false, false);
        }
        else if (costs.Length == 1)
        {
            SetUpResourceSymbolVisibility(buttonUse != ButtonUse.Skip, false);
            if (buttonUse == ButtonUse.Skip)
            {
                if (SkipAmountLabel != null)
                {
                    SkipAmountLabel.text = costs[0].amount.ToString();
                }
            }
            else
            {
                InternalOneCostResource.SetCost(costs[0]);
            }
        }
        else if (costs.Length >= 2)
        {
            SetUpResourceSymbolVisibility(false, true);
            InternalTwoCostResourceOne.SetCost(costs[0]);
            InternalTwoCostResourceTwo.SetCost(costs[1]);
        }

        GameObjectUtils.SetActiveIfExists(SkipAssets, buttonUse == ButtonUse.Skip);
        GameObjectUtils.SetActiveIfExists(RegularAssets, buttonUse != ButtonUse.Skip);

        // Only the button chosen above stays active.
        GameObjectUtils.SetActiveIfExists(NormalButton, NormalButton == activeButton);
        GameObjectUtils.SetActiveIfExists(FreeButton, FreeButton == activeButton);
        GameObjectUtils.SetActiveIfExists(ClaimButton, ClaimButton == activeButton);
    }

    private void SetUpResourceSymbolVisibility(bool one, bool two)
    {
        GameObjectUtils.SetActiveIfExists(InternalOneCostResource, one);
        GameObjectUtils.SetActiveIfExists(InternalTwoCostResourceOne, two);
        GameObjectUtils.SetActiveIfExists(InternalTwoCostResourceTwo, two);
    }

    /// <summary>
    /// The text goes to every variant, so it stays correct whichever one SetupCosts activates
    /// later.
    /// </summary>
    public void SetText(string translatedText)
    {
        if (NormalButton)
        {
            NormalButton.SetText(translatedText);
        }
        if (FreeButton)
        {
            FreeButton.SetText(translatedText);
        }
        if (ClaimButton)
        {
            ClaimButton.SetText(translatedText);
        }
    }

    private void HandleClick(ButtonSymbol obj)
    {
        if (Clicked != null)
        {
            Clicked(obj);
        }
    }

    public void ResetOnClick(Action<ButtonSymbol> newOnClick = null)
    {
        // Removes every earlier listener before adding the new one; with no argument, clicks go
        // unhandled.
        Clicked = null;
        if (newOnClick != null)
        {
            Clicked += newOnClick;
        }
    }
}
