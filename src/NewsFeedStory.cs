/*
 * Fills an article prefab from a story's first enabled item: the header, the body with standard
 * replacements applied, and an optional call-to-action button.
 */
using UnityEngine;
using System;
using System.Linq;
using com.torvinex.wolf.config;
using com.torvinex.wolf.newsconfig;

public class NewsFeedStory : MonoBehaviour {

    public LabelSymbol Labels;
    public ButtonSymbol ActionButton;

    public void Setup (com.torvinex.wolf.newsconfig.NewsFeedStory story) {

        var item = story.items.FirstOrDefault(i => i.enabled);
        if (item != null) {
           Labels.SetText(item.headerText);
            string bodyText = Lang.MakeStandardReplacements(item.bodyText);
            Labels.SetText2(bodyText);

            if (ActionButton) {
                // The item's actions take priority over the story's; with neither, the button is
                // hidden, and its text is replaced only when the item supplies some.
                var actionTos = item.ctaActions.Length > 0 ? item.ctaActions : story.ctaActions;
                var showDismiss = actionTos.Length > 0;
                if (showDismiss) {
                    if (!String.IsNullOrEmpty(item.callToActionButtonText)) {
                        ActionButton.SetText(item.callToActionButtonText);
                    }
                    ActionButton.ClickFunctionName = null;
                    ActionButton.ResetOnClick((sym) => {
                        // The captured action list runs through the session's action runner on
                        // each click of the button.
                        Session.Instance.Actions.Run(actionTos);
                    });
                }
                ActionButton.gameObject.SetActive(showDismiss);
            }
        }
    }

    public void OnActionClick () {

    }
}
