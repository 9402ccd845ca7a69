/*
 * Builds and shows a generic message dialog with a body, title, headline and a row of buttons. The
 * static Show looks up a template by dialog type. It tries the shared config first, then the baked
 * config, then the baked "default" template. It creates the template's prefab through RootUI,
 * fills the labels and queues one ButtonData per entry of the caller's dictionary. Start later
 * pairs the queued entries with the Buttons list in order, so buttons added after Start are never
 * bound. Unpaired buttons are deactivated, and an empty queue yields a single Continue button.
 */
using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using UnityEngine;

public class BasicDialog : BaseDialog {
    public List<ButtonSymbol> Buttons;
    public UILabel Label;
    public UILabel Headline;
    /// <summary>
    /// When true, every bound button closes the dialog after running its action, even when that
    /// action is null.
    /// </summary>
    public bool CloseOnClick = true;
    /// <summary>
    /// Labels and actions filled by AddButton and used once in Start, matched by position to
    /// Buttons.
    /// </summary>
    private List<ButtonData> buttonDatas = new List<ButtonData>();

    public BasicDialog() {
    }

    protected override void Start() {
        base.Start();
        // One enumerator serves both loops, so the deactivation loop below resumes at the first
        // button that received no entry.
        List<ButtonSymbol>.Enumerator enumerator = Buttons.GetEnumerator();
        if (Dialog == null) {
            Dialog = base.GetComponentInChildren<DialogSymbol>();
        }
        if (buttonDatas == null) {
            buttonDatas = new List<ButtonData>();
        }
        // With no buttons requested, one translated Continue button with a null action is added,
        // so clicking it only closes the dialog when CloseOnClick is set.
        if (buttonDatas.Count == 0) {
            buttonDatas.Add(new ButtonData(Lang.Tran("Continue", null), null));
        }
        foreach (ButtonData datum in buttonDatas) {
            if (enumerator.MoveNext()) {
                enumerator.Current.SetText(datum.Text, 0);
                // Copied into a local so each closure keeps the action of its own entry.
                Action OnClick = datum.OnClick;
                enumerator.Current.OnClick += delegate(ButtonSymbol sym) {
                    if (sym) {
                        sym.DisableUsingPressedState();
                    }
                    // The IsClosed check keeps an action from running for a click that arrives
                    // after the dialog has already closed, such as a second button pressed
                    // afterwards.
                    if (OnClick != null && !IsClosed) {
                        OnClick();
                    }
                    if (CloseOnClick) {
                        Close();
                    }
                };
            } else {
                // More entries than buttons: the extra entries are dropped.
                break;
            }
        }
        // Example: three Buttons and one entry leave the second and third buttons deactivated.
        while (enumerator.MoveNext()) {
            ButtonSymbol current = enumerator.Current;
            if (current != null) {
                GameObjectUtils.SetActiveIfExists(current.gameObject, false);
            }
        }
    }

    public void AddButton(string message, Action onClick) {
        buttonDatas.Add(new ButtonData(message, onClick));
    }

    public static BasicDialog Show(DialogData data) {
        // The shared config wins over the baked one, and if neither knows the type the baked
        // "default" template is tried before giving up.
        DialogTemplate dialogById = Config.Shared.GetDialogById(data.Type) ?? Config.SharedBaked.GetDialogById(data.Type);
        if (dialogById == null) {
            dialogById = Config.SharedBaked.GetDialogById("default");
        }
        if (dialogById == null) {
            Logger.WarnCh("UI", new object[] {
                "Failed to find dialog for type=" + data.Type + " title=" + data.Title
            });
            return null;
        }
        GameObject prefab = ResourceLoader.Instance.Load(dialogById.prefab) as GameObject;
        // Null is also returned when the prefab cannot be loaded or has no BasicDialog, so callers
        // must handle a null result.
        if (prefab == null) {
            return null;
        }
        BasicDialog component = prefab.GetComponent<BasicDialog>();
        if (component == null) {
            return null;
        }
        BasicDialog basicDialog = RootUI.AddDialogPrefab<BasicDialog>(component);
        if (basicDialog.Label) {
            basicDialog.Label.text = data.Body;
        }
        if (basicDialog.Dialog) {
            basicDialog.Dialog.Title = data.Title;
        }
        if (basicDialog.Headline) {
            // A null or empty headline falls back to the translated "are you sure" prompt.
            basicDialog.Headline.text = string.IsNullOrEmpty(data.Headline) ? Lang.Tran("dialog-areyousure", "ARE YOU SURE?") : data.Headline;
        }
        Logger.InfoCh("UI", new object[] {
            "Show basic dialog: " + data.Body
        });
        // Buttons are queued in dictionary enumeration order and only bound when Start runs on the
        // new dialog.
        if (data.Buttons != null) {
            foreach (KeyValuePair<string, Action> button in data.Buttons) {
                basicDialog.AddButton(button.Key, button.Value);
            }
        }
        return basicDialog;
    }

    public static BasicDialog Show(string message, Dictionary<string, Action> buttons = null) {
        return Show(new DialogData {
            Body = message,
            Buttons = buttons
        });
    }

    public struct DialogData {
        public string Body;
        public string Title;
        public string Headline;
        public string Type;
        public Dictionary<string, Action> Buttons;

        /// <summary>
        /// new DialogData { ... }, as used by the string overload of Show, does not run this
        /// constructor, so Type stays null there.
        /// </summary>
        public DialogData(string type = "default") {
            Type = type;
            Title = (Headline = (Body = null));
            Buttons = null;
        }
    }

    private struct ButtonData {
        public string Text;
        public Action OnClick;

        public ButtonData(string t, Action c) {
            Text = t;
            OnClick = c;
        }
    }

    /// <summary>
    /// Template ids that can be passed as DialogData.Type.
    /// </summary>
    public struct DialogType {
        public const string Default = "default";
        public const string TwoButtons = "title-headline-1";
        public const string OneButton = "title-headline-2";
    }
}
