/*
 * Shows a confirmation tooltip when the exit-battle button is clicked. Only confirming through the
 * tooltip's call-to-action disables the button and raises Confirmed.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(ButtonSymbol))]
public class ExitBattleButton : MonoBehaviour, Symbolic
{
    private ButtonSymbol btn;
    public TooltipAnchor TooltipAnchor;
    public string ConfirmText;
    public string TitleText;

    public event Action Confirmed;
    
    // Use this for initialization
    void Start()
    {
        if (this.TooltipAnchor)
        {
            this.TooltipAnchor.CtaEnabled = true;
        }

        btn = GetComponent<ButtonSymbol>();
        this.btn.OnClick += this.HandleOnClick;
        this.btn.Enable();
    }

    /// <summary>
    /// The button is disabled and Confirmed is raised only when someone has subscribed. With no
    /// subscribers, a confirm click does nothing and the button stays enabled.
    /// </summary>
    private void HandleExit(ButtonSymbol obj)
    {
        if (this.Confirmed != null)
        {
            btn.Disable();
            this.Confirmed();
        }
    }
    
    private void HandleOnClick(ButtonSymbol obj)
    {
        if (this.TooltipAnchor != null)
        {
            this.TooltipAnchor.ShowTooltip();

            if (this.TooltipAnchor.DisplayedTooltip != null)
            {
                Tooltip tooltip = this.TooltipAnchor.DisplayedTooltip;
                
                if (tooltip.Title != null)
                {
                    tooltip.Title.text = TitleText;
                }

                if (tooltip.CtaButton != null)
                {
                    tooltip.CtaButton.SetText(ConfirmText);
                    tooltip.CtaButton.gameObject.SetActive(true);
                    // The call-to-action is pointed at HandleExit each time the tooltip is shown.
                    tooltip.CtaButton.ResetOnClick(this.HandleExit);
                }
            }
        }
    }
}
