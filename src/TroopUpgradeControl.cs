/*
 * Troop upgrade controls: one of two action buttons, XP and spark progress bars, and a timed
 * animation of those bars and their counters. SetupSimpleButton and SetupUpgradeButton each show
 * one button kind and hide the other, and ShowButtons toggles their container. SetAddSpark starts
 * the animation; Update then moves each active bar and counter from its start value by its change
 * over two seconds, and at the end it swaps the bars for a queued text if one is set.
 */
using com.torvinex.wolf.config;
using UnityEngine;

public class TroopUpgradeControl : BaseTroopComponent
{
    [SerializeField]
    private UILabel readyToLevelLabel = null;

    [SerializeField]
    private UILabel levelStatusLabel = null;

    [SerializeField]
    private UIProgressBar xpProgressBar = null;

    [SerializeField]
    private UIProgressBar sparkProgressBar = null;

    [SerializeField]
    private UIProgressBar xpProgressBarPrev = null;

    [SerializeField]
    private UIProgressBar sparkProgressBarPrev = null;

    [SerializeField]
    private UILabel unlockSparkProgressLabel = null;

    [SerializeField]
    private UILabel unlockSparkTargetLabel = null;

    [SerializeField]
    private ButtonSymbol simpleActionButton = null;

    [SerializeField]
    private ButtonSymbol resourceActionButton = null;

    [SerializeField]
    private ResourceAmountSymbol resourceActionButtonResource = null;

    [SerializeField]
    private GameObject prevLevelXPContainer = null;

    [SerializeField]
    private UILabel prevLevelXPLabel = null;

    [SerializeField]
    private GameObject nextLevelXPContainer = null;

    [SerializeField]
    private UILabel nextLevelXPLabel = null;

    [SerializeField]
    private GameObject currentCumulativeXPContainer = null;

    [SerializeField]
    private UILabel currentCumulativeXPLabel = null;

    [SerializeField]
    private GameObject buttonContainer = null;

    [SerializeField]
    private RoosterSymbol rooster = null;

    [SerializeField]
    private GameObject upgradingContainer = null;

    [SerializeField]
    private GameObject onDispatchContainer = null;

    [SerializeField]
    private GameObject onDefenceContainer = null;

    /// <summary>
    /// Length in seconds of the animation run by Update.
    /// </summary>
    private const float ANIMATION_DURATION = 2.0f;

    /// <summary>
    /// Text that replaces the progress bars when the animation ends; when it is null, the bars
    /// stay.
    /// </summary>
    private string queuedText;

    private TroopTemplate troop;

    /// <summary>
    /// True while Update animates; SetAddSpark sets it, and it is cleared once animationTime
    /// reaches ANIMATION_DURATION.
    /// </summary>
    private bool sparkAnimating;
    private float animationTime;
    /// <summary>
    /// Start values and total changes that Update interpolates; a change of zero leaves that widget
    /// untouched.
    /// </summary>
    private float xpProgressStart, xpProgressChange;
    private float sparkProgressStart, sparkProgressChange;
    private int cumulativeXpValueStart, cumulativeXpValueChange;
    private int unlockSparkValueStart, unlockSparkValueChange;

    /// <summary>
    /// Shows the plain button and hides the resource button, and ResetOnClick replaces any earlier
    /// click handler.
    /// </summary>
    private void SetupSimpleButton(string getSparkStr, System.Action<ButtonSymbol> HandleGetSpark)
    {
        GameObjectUtils.SetActiveIfExists(this.buttonContainer, true);
        GameObjectUtils.SetActiveIfExists(this.resourceActionButton, false);
        GameObjectUtils.SetActiveIfExists(this.simpleActionButton, true);
        if(this.simpleActionButton)
        {
            this.simpleActionButton.SetText(getSparkStr);
            this.simpleActionButton.ResetOnClick(HandleGetSpark);
        }
    }

    /// <summary>
    /// Shows the resource button with its cost and hides the plain button.
    /// </summary>
    private void SetupUpgradeButton(string getSparkStr, Resource cost, System.Action<ButtonSymbol> HandleGetSpark)
    {
        GameObjectUtils.SetActiveIfExists(this.buttonContainer, true);
        GameObjectUtils.SetActiveIfExists(this.simpleActionButton, false);
        GameObjectUtils.SetActiveIfExists(this.resourceActionButton, true);
        if(this.resourceActionButton)
        {
            this.resourceActionButton.SetText(getSparkStr);
            this.resourceActionButtonResource.SetCost(cost, false);
            this.resourceActionButton.ResetOnClick(HandleGetSpark);
        }
    }

    public void ShowButtons(bool show)
    {
        GameObjectUtils.SetActiveIfExists(this.buttonContainer, show);
    }

    /// <summary>
    /// Only a positive amount starts the animation, and zero or a negative amount stops it.
    /// </summary>
    public void SetAddSpark(int addSpark)
    {
        this.sparkAnimating = addSpark > 0;
    }

    private void Update()
    {
        if(this.sparkAnimating)
        {
            this.animationTime += UnityEngine.Time.deltaTime;
            float animationFactor;

            // Once the elapsed time reaches two seconds, the factor is clamped to 1 and this frame
            // is the last one animated.
            if(this.animationTime >= ANIMATION_DURATION)
            {
                this.sparkAnimating = false;
                animationFactor = 1;

                // The bars are swapped for the text only when both the label and a queued text
                // exist.
                if(this.readyToLevelLabel != null && this.queuedText != null)
                {
                    GameObjectUtils.SetActiveIfExists(this.sparkProgressBar, false);
                    GameObjectUtils.SetActiveIfExists(this.xpProgressBar, false);
                    GameObjectUtils.SetActiveIfExists(this.sparkProgressBarPrev, false);
                    GameObjectUtils.SetActiveIfExists(this.xpProgressBarPrev, false);
                    this.readyToLevelLabel.gameObject.SetActive(true);
                    this.readyToLevelLabel.text = this.queuedText;
                }
            }
            else
            {
                // Example: after 0.5 seconds the factor is 0.25, before the SmoothStep curve
                // reshapes it.
                animationFactor = this.animationTime / ANIMATION_DURATION;
            }

            float curved = Spline.SmoothStep(animationFactor);

            // Each widget is updated only when it exists, is active in the hierarchy and has a
            // nonzero change.
            if(this.xpProgressBar && this.xpProgressBar.gameObject.activeInHierarchy && this.xpProgressChange != 0)
            {
                this.xpProgressBar.value = this.xpProgressStart + (this.xpProgressChange * curved);
            }
            if(this.sparkProgressBar && this.sparkProgressBar.gameObject.activeInHierarchy && this.sparkProgressChange != 0)
            {
                this.sparkProgressBar.value = this.sparkProgressStart + (this.sparkProgressChange * curved);
            }
            // The cumulative XP counter moves with the XP bar and uses xpProgressChange as its
            // gate; values are rounded, so a start of 100 and a change of 50 at a curved factor of
            // 0.5 show 125.
            if(this.currentCumulativeXPLabel && this.currentCumulativeXPLabel.gameObject.activeInHierarchy && this.xpProgressChange != 0)
            {
                this.currentCumulativeXPLabel.text = StringUtils.AddCommasToNumber(UnityEngine.Mathf.RoundToInt(this.cumulativeXpValueStart + (this.cumulativeXpValueChange * curved)));
            }
            if(this.unlockSparkProgressLabel && this.unlockSparkProgressLabel.gameObject.activeInHierarchy && this.unlockSparkValueChange != 0)
            {
                this.unlockSparkProgressLabel.text = StringUtils.AddCommasToNumber(UnityEngine.Mathf.RoundToInt(this.unlockSparkValueStart + (this.unlockSparkValueChange * curved)));
            }
        }
    }
}
