/*
 * Shows one troop's portrait and, on click, hands that troop to the callback given by the dialog.
 */
using com.torvinex.wolf.config;
using System;
using UnityEngine;

public class OutpostTroopSelectorItem : MonoBehaviour {

    [SerializeField] private ButtonSymbol Button;
    [SerializeField] private PortraitPanelSymbol Portrait;

    public void Setup(TroopTemplate item, Action<TroopTemplate> onTroopSelected) {
        if(Portrait) {
            Portrait.SetTemplate(item);
        }

        if(Button) {
            Button.ResetOnClick(sym => {
                onTroopSelected(item);
            });
        }
    }

}
