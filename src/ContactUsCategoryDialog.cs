/*
 * Routes a chosen FAQ category to one target, in this order of precedence: a localized URL, a raw
 * URL, a news story, a dialog showing the category body, or a feedback mail tagged with the
 * category id. A null category sends general feedback. When the dialog is used, Show sets its
 * category field just after adding the prefab, and Start then reads it to set the title and body
 * and to wire the contact button and link clicks.
 */
using System;
using System.Collections.Generic;
using com.torvinex.wolf;
using UnityEngine;
using System.Collections;
using com.torvinex.wolf.config;
using com.torvinex.wolf.newsconfig;

public class ContactUsCategoryDialog : BaseDialog
{
    private FaqCategory category;

    private UILabel titleLbl;

    [SerializeField]
    private UILabel bodyLbl;

    [SerializeField]
    private ButtonSymbol button;

    protected override void Start()
    {
        base.Start();

        // Without a category, the title and body keep whatever the prefab holds, and the button
        // sends feedback with a null category.
        if(category != null)
        {
            if(Dialog)
            {
                Dialog.Title = Lang.Tran(category.title);
            }
            PopulateUtil.Populate(bodyLbl, Lang.Tran(category.body));
        }

        if(button)
        {
            button.OnClick += HandleContactClicked;
        }

        if(bodyLbl)
        {
            UIEventListener.Get(bodyLbl.gameObject).onClick = OnLabelClick;
        }
    }

    private void OnLabelClick(GameObject go)
    {
        if (bodyLbl)
        {
            // UICamera.lastWorldPosition is the last touch or click point, so only a link under
            // that point is opened.
            var url = bodyLbl.GetUrlAtPosition(UICamera.lastWorldPosition);

            if (!string.IsNullOrEmpty(url))
            {
                Application.OpenURL(url);
            }
        }
    }

    private void HandleContactClicked(ButtonSymbol obj)
    {
        // Sends the category id, or null for a general mail, when the dialog has no category.
        ContactUsCommand.StartSendTask(category == null ? null : category.id);
    }

    /// <summary>
    /// Shows the category: opens its url or news story, shows a dialog with its body text when it has one,
    /// otherwise starts the feedback mail for it
    /// </summary>
    /// <param name="category">Category.</param>
    public static void Show(FaqCategory category)
    {
        if (category == null)
        {
            //send a general feedback base level
            ContactUsCommand.StartSendTask();
        }
        else
        {
            //if the category has a url within configuration then utilize that to open a new tab depending.
            if(!string.IsNullOrEmpty(category.targetUrlId) && Lang.HasTran(category.targetUrlId))
            {
                // HasTran is checked first because the key alone is not a URL; only its
                // translation is opened.
                var url = Lang.TranWithoutDebug(category.targetUrlId);
                Application.OpenURL(url);
            }
            else if(!string.IsNullOrEmpty(category.targetUrl))
            {
                Application.OpenURL(category.targetUrl);
            }
            else
            {
                // An empty newsFeedId skips the config lookup and counts as no story.
                var story = string.IsNullOrEmpty(category.newsFeedId) ? null : Config.NewsConfig.GetStoryById(category.newsFeedId);

                if(story != null)
                {
                    // The static method has no component to run coroutines on, so it borrows the
                    // session object.
                    Session.Instance.StartCoroutine(LoadNewsTask(story));
                }
                else if(Lang.HasTran(category.body) && !String.IsNullOrEmpty(Lang.TranWithoutDebug(category.body,string.Empty)) && Lang.TranWithoutDebug(category.body, string.Empty) != category.body && Config.Shared.uiConfig.faqCategoryDialog != null)// if no tran key exists, Trans still has [Debug Missing Key] as the resulting string..
                {
                    // This branch needs a body translation that is non-empty and differs from the
                    // key itself, plus a configured dialog prefab; otherwise the body text could
                    // be the key or a missing-key marker.
                    var dialogPrefab = ResourceLoader.Instance.Load(Config.Shared.uiConfig.faqCategoryDialog);
                    if (dialogPrefab)
                    {
                        var dialog = RootUI.AddDialogPrefab<ContactUsCategoryDialog>(dialogPrefab);
                        if (dialog)
                        {
                            // Start reads this field, so it is set right after the dialog is
                            // added.
                            dialog.category = category;
                        }
                    }
                    else
                    {
                        // If the prefab fails to load, the category still reaches the feedback
                        // mail.
                        ContactUsCommand.StartSendTask(category.id);
                    }
                }
                else
                {
                    //send a specific category
                    ContactUsCommand.StartSendTask(category.id);
                }
            }
        }
    }

    static IEnumerator LoadNewsTask(com.torvinex.wolf.newsconfig.NewsFeedStory story)
    {
        var transition = Transition.Show(TransitionType.QuickLoad);

        // Each step of Prepare is yielded in turn, so the alert starts only after the news data is
        // ready.
        foreach (var yi in NewsFeed.Prepare())
        {
            yield return yi;
        }

        Session.Instance.StartCoroutine(NewsFeed.ShowAlertTask(story));

        // The transition is released right after the alert coroutine starts, not when the alert
        // closes.
        transition.Release();
    }
}
