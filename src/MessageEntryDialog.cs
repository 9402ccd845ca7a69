/*
 * Shows a modal text-entry dialog and reports its outcome to whoever opened it. Show loads the
 * prefab, fills title, description and button text, and stores the caller's callback in Finished.
 * While the user types, TextChange can write length warnings into the description label.
 * SubmitKick closes the dialog only when the text passes SubmitPredicate, or MinLength when no
 * predicate is set. Close raises Finished before the base close, so a handler can read Submitted
 * to tell a submit from any other close.
 */
using UnityEngine;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using System;

public class MessageEntryDialog : BaseDialog
{
    [SerializeField]
    private UILabel descLabel;

    [SerializeField]
    private UIInput inputLabel;

    [SerializeField]
    private ButtonSymbol submitButton;

    /// <summary>
    /// When set, this alone decides whether SubmitKick accepts the text, and MinLength is then not
    /// checked there.
    /// </summary>
    public System.Predicate<string> SubmitPredicate;

    public event Action<MessageEntryDialog> Finished;

    public int MinLength = 1;

    //-----------------Externals-----------------
    public bool Submitted { get; private set; }

    public bool DisplayMaxMinTextLength { private get; set; }

    //-----------------Unity-----------------

    protected void Awake()
    {
        if (inputLabel)
        {
            // TextChange is only subscribed when the prefab brings no validator, so a dialog with
            // its own onValidate gets no length warnings.
            if (inputLabel.onValidate == null)
            {
                inputLabel.onValidate = CharUtils.ValidateBasicInput;

                EventDelegate.Add(inputLabel.onChange, TextChange);
            }

            inputLabel.label.text = Lang.Tran("tap-to-enter-message", "Tap to enter your message...");
        }
    }

    private void OnDestroy()
    {
        EventDelegate.Remove(inputLabel.onChange, TextChange);
    }

    //-----------------Public-----------------
    public void SubmitKick()
    {
        // Because && binds tighter than ||, exactly one of the two tests applies. For example,
        // with no predicate and MinLength 1, an empty string fails and the dialog stays open.
        if (SubmitPredicate != null && SubmitPredicate(inputLabel.value) || SubmitPredicate == null && inputLabel.value.Length >= MinLength)
        {
            // This is set before Close so Finished handlers already see it as true.
            Submitted = true;

            Close();
        }
    }

    public UIInput.OnValidate Validate
    {
        get
        {
            return inputLabel.onValidate;
        }
        set
        {
            inputLabel.onValidate = value;
        }
    }

    public int MaxLength
    {
        get
        {
            return inputLabel.characterLimit;
        }
        set
        {
            inputLabel.characterLimit = value;
        }
    }

    public string InputHintText
    {
        get
        {
            return inputLabel.defaultText;
        }
        set
        {
            inputLabel.defaultText = value;
        }
    }

    public string InputValue
    {
        get
        {
            return inputLabel.value;
        }
        set
        {
            string postfixedValue = LangLocaliseTest.PostProcessUILabel(null, value);

            inputLabel.value = postfixedValue;

            // Without hint text, the visible label is set directly to the processed value.
            if (string.IsNullOrEmpty(InputHintText))
                inputLabel.label.text = postfixedValue;
        }
    }

    public override void Close()
    {
        // The IsClosed check keeps Finished from being raised again for a dialog that is already
        // closed.
        if (!IsClosed)
        {
            if (Finished != null)
                Finished(this);

            base.Close();
        }
    }

    public void TextChange()
    {
        if (DisplayMaxMinTextLength)
        {
            // The maximum test runs first. For example, with MinLength 3 and MaxLength 20, length
            // 20 shows the max message, length 2 the min message, and length 10 clears the label.
            if (inputLabel.value.Length >= MaxLength)
            {
                var maxlengthdict = new Dictionary<string, string> { { "character-limit", MaxLength.ToString() } };

                descLabel.color = Color.red;
                descLabel.text = Lang.Tran("message-entry-max-text", maxlengthdict, "Max character limit of [character-limit]");
            }
            else if (inputLabel.value.Length < MinLength)
            {
                var misslengthdict = new Dictionary<string, string> { { "character-limit", MinLength.ToString() } };

                descLabel.color = Color.red;
                descLabel.text = Lang.Tran("message-entry-min-text", misslengthdict, "Min character limit of [character-limit]");
            }
            else
            {
                descLabel.text = string.Empty;
            }
        }
    }

    //-----------------Static-----------------

    public static MessageEntryDialog Show(string title, string desc = null, string cta = null, Action<MessageEntryDialog> finished = null)
    {
        var prefab = ResourceLoader.Instance.LoadWithFallback(config => config.uiConfig.messageEntryDialog) as GameObject;

        var dialog = RootUI.AddDialogPrefab<MessageEntryDialog>(prefab);
        // Assignment replaces any handler already attached to the event rather than adding to it.
        dialog.Finished = finished;

        if (dialog.Dialog)
        {
            dialog.Dialog.Title = title;
        }

        if (dialog.descLabel)
        {
            dialog.descLabel.text = desc;
        }

        if (dialog.submitButton)
        {
            // An empty or null cta falls back to the localised continue text.
            dialog.submitButton.SetText(!string.IsNullOrEmpty(cta) ? cta : Lang.Tran("button-continue"));
        }

        return dialog;
    }
}
