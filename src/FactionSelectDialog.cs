/*
 * Lets the player choose a faction. Start pairs each configured faction, by index, with a button
 * and a details panel, and logs an error for each faction that has no button. Clicking a button
 * opens a FactionDetailsDialog for that faction with this dialog as its parent, and that dialog
 * closes this one once a choice is made. Background clicks and the escape key are ignored. When
 * the SwapFactionSelect client feature is on and there are exactly two buttons, their positions
 * are swapped and the background is mirrored.
 */
using UnityEngine;
using System.Linq;

public class FactionSelectDialog : BaseDialog
{
    [SerializeField]
    FactionDetailsDialog detailsPrefab = null;

    [SerializeField]
    FactionDetails[] factionDetails = null;

    [SerializeField]
    ButtonSymbol[] factionButtons = null;

    [SerializeField]
    GameObject background = null;

    private Animator animator;
    private bool firstEnable = true;

    /// <summary>
    /// On the first enable the Animator keeps running, so its animation can play. On every later
    /// enable the Animator is turned off so the animation does not replay. The music switches on
    /// every enable.
    /// </summary>
    void OnEnable()
    {
        if (!firstEnable)
        {
            if (animator == null)
                animator = GetComponent<Animator>();
            if (animator != null)
                animator.enabled = false;
        }
        else
        {
            firstEnable = false;
        }

        Sound.SwitchMusic(Sound.Music.BattleSelect);
    }

    protected override void Start()
    {
        base.Start();

        var factions = Config.Shared.factionConfigs.ToList();

        for (int i = 0; i < factions.Count; ++i)
        {
            var faction = factions[i];

            if (factionButtons != null && i < factionButtons.Length)
            {
                // faction is a new local on each loop pass, so each lambda captures its own
                // faction rather than the last one.
                factionButtons[i].ResetOnClick(sym =>
                    {
                        SelectFaction(faction);
                    });
            }
            else
            {
                Logger.Error(ErrorCodes.UISetup, "Not enough faction buttons");
            }

            if (factionDetails != null && i < factionDetails.Length)
            {
                factionDetails[i].Setup(faction);
            }
        }

        if (ClientFeatureFlags.IsFeatureEnabled(ClientFeatureFlags.ClientFeatureType.SwapFactionSelect) && factionButtons != null && factionButtons.Length == 2)
        {
            var tempPos = factionButtons[0].gameObject.transform.localPosition;
            factionButtons[0].gameObject.transform.localPosition = factionButtons[1].gameObject.transform.localPosition;
            factionButtons[1].gameObject.transform.localPosition = tempPos;

            if (background != null)
            {
                var tempScale = background.gameObject.transform.localScale;
                // Negating the x scale mirrors the background horizontally to match the swapped
                // buttons.
                tempScale.x *= -1;
                background.gameObject.transform.localScale = tempScale;
            }
        }
    }

    void SelectFaction(com.torvinex.wolf.config.FactionConfig faction)
    {
        var revealDialog = RootUI.AddDialogPrefab<FactionDetailsDialog>(detailsPrefab);
        revealDialog.Setup(faction, this);
    }

    public override void CloseFromBackground()
    {
        // this is a blocking dialog
    }

    public override void CloseFromEscKey()
    {
        // this is a blocking dialog
    }
}
