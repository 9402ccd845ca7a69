/*
 * Keeps the editable alliance settings: name, motto, message of the day, open, by-request or
 * closed type, and flag. Start and OnEnable first fill any empty value from the session's
 * alliance. UpdateDisplay then pushes the values to the tab, labels and emblem and raises
 * DataUpdated. Clicking a label opens a MessageEntryDialog, and an accepted change updates the
 * property and calls UpdateDisplay again. Type and Flag are resolved lazily from the tab, the
 * alliance or a random pick, and CanCreateAlliance checks the trimmed name against the configured
 * minimum.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf;
using com.torvinex.wolf.config;

public class AllianceSettingsComponent : MonoBehaviour
{
    [SerializeField]
    SATabbedUI                      openCloseTab;

    [SerializeField]
    UILabel                         nameLabel;

    [SerializeField]
    UISprite                        emblem;

    [SerializeField]
    UILabel                         mottoLbl;

    [SerializeField]
    UILabel                         motdLbl;

    [SerializeField]
    EmblemSymbol                    EmblemSymbol;

    /// <summary>
    /// Raised at the end of every UpdateDisplay, including the ones from Start and OnEnable.
    /// </summary>
    public event System.Action      DataUpdated;

    public string                   AllianceName { get; private set; }

    public string                   MessageOfTheDay { get; private set; }

    public string                   Motto { get; private set; }

    /// <summary>
    /// Stays null until the tab, the alliance data or the setter assigns it.
    /// </summary>
    com.torvinex.wolf.model.AllianceTO.AllianceType? _type;

    /// <summary>
    /// With no stored type, the getter reads the tab's active index through TabChanged. TabChanged
    /// always assigns a value, so _type.Value has one afterwards.
    /// </summary>
    public com.torvinex.wolf.model.AllianceTO.AllianceType Type
    {
        get
        {
            if (_type == null)
            {
                int index = openCloseTab.ActiveTabIndex;
                TabChanged (index);
            }

            return _type.Value;
        }

        set
        {
            this._type = value;
        }
    }

    /// <summary>
    /// Filled on first read of Flag, unless the setter ran first.
    /// </summary>
    AllianceFlag _flag;

    public AllianceFlag Flag
    {
        get
        {
            if (_flag == null)
            {
                Alliance alliance = Session.Instance.Profile.Alliance;
                if (alliance == null)
                {
                    // With no alliance, picks a random colour and emblem from config, and the
                    // background copies the foreground. The int overload of Random.Range excludes
                    // its upper bound, so each index falls within its array.
                    FlagColour[] knownColours = Config.Shared.flagColours;
                    int colourIndex = UnityEngine.Random.Range (0, knownColours.Length);

                    EmblemLayer[] knownEmblems = Config.Shared.emblems;
                    int emblemIndex = UnityEngine.Random.Range (0, knownEmblems.Length);

                    _flag = new AllianceFlag ();
                    _flag.foreground_id = knownColours [colourIndex].id;
                    _flag.emblem_id = knownEmblems [emblemIndex].id;
                    _flag.background_id = _flag.foreground_id;
                }
                else
                {
                    // An existing alliance reuses its current flag.
                    _flag = alliance.Info.Flag;
                }
            }
           
            return _flag;
        }

        set
        {
            this._flag = value;
        }
    }

    /// <summary>
    /// List position equals tab index: 0 Open, 1 ByRequest, 2 Closed. TabChanged and UpdateDisplay
    /// both map through it.
    /// </summary>
    List<com.torvinex.wolf.model.AllianceTO.AllianceType> allianceTypeIndexes = new List<com.torvinex.wolf.model.AllianceTO.AllianceType>(new [] {
        com.torvinex.wolf.model.AllianceTO.AllianceType.Open,
        com.torvinex.wolf.model.AllianceTO.AllianceType.ByRequest,
        com.torvinex.wolf.model.AllianceTO.AllianceType.Closed
    });

    void Start()
    {
        if(nameLabel)
        {
            // Each present label or sprite becomes clickable and opens its own editor.
            ButtonSymbolMessage.Get(nameLabel).OnClickAction = HandleChangeNameClicked;
        }

        if(emblem)
        {
            ButtonSymbolMessage.Get(emblem).OnClickAction = HandleChangeEmblemClicked;
        }

        if(mottoLbl)
        {
            ButtonSymbolMessage.Get(mottoLbl).OnClickAction = HandleChangeMottoClicked;
        }

        if(motdLbl)
        {
            ButtonSymbolMessage.Get(motdLbl).OnClickAction = HandleChangeMotDClicked;
        }

        // Removed again in OnDestroy.
        openCloseTab.TabChanged += TabChanged;

        AllianceData();
        UpdateDisplay ();
    }

    void OnDestroy()
    {
        openCloseTab.TabChanged -= TabChanged;
    }

    /// <summary>
    /// An out-of-range index falls back to the first entry, so -1 or 3 both give Open.
    /// </summary>
    void TabChanged(int index)
    {
        if(index >= 0 && index < allianceTypeIndexes.Count)
        {
            this.Type = allianceTypeIndexes[index];
        }
        else
        {
            this.Type = allianceTypeIndexes[0];
        }
    }

    /// <summary>
    /// Fills only empty values, and sets Type only while it is unset. Edits made before a disable
    /// and re-enable are therefore kept rather than reset to the alliance's values.
    /// </summary>
    void AllianceData ()
    {
        var alliance = Session.Instance.Profile.Alliance;
        if (alliance != null)
        {
            if (string.IsNullOrEmpty (AllianceName))
                AllianceName = alliance.Name;

            if (string.IsNullOrEmpty (MessageOfTheDay))
                MessageOfTheDay = alliance.Info.MotD;

            if (string.IsNullOrEmpty (Motto))
                Motto = alliance.Info.Motto;

            if (_type == null)
                Type = alliance.Info.Type;
        }
    }

    void OnEnable()
    {
        AllianceData ();
        UpdateDisplay ();
    }

    void UpdateDisplay()
    {
        if(openCloseTab)
        {
            // Reading Type here may itself query the tab when no type has been set yet.
            int index = allianceTypeIndexes.IndexOf(Type);

            openCloseTab.SetActiveTab(index);
        }

        if(nameLabel)
        {
            nameLabel.localisationExempt = true;
            if (string.IsNullOrEmpty (AllianceName))
            {
                // An empty name shows the localised hint at 0.75 alpha. The label is marked exempt
                // so the automatic localiser does not replace the text set here.
                nameLabel.alpha = 0.75f;
                nameLabel.text = Lang.Tran ("dialog-create-alliance-name");
            }
            else
            {
                nameLabel.alpha = 1.0f;
                nameLabel.text = AllianceName;
            }
        }

        if(mottoLbl)
        {
            mottoLbl.localisationExempt = true;
            if (string.IsNullOrEmpty (Motto))
            {
                mottoLbl.alpha = 0.75f;
                mottoLbl.text = Lang.Tran ("alliance-motto-empty");
            }
            else
            {
                mottoLbl.alpha = 1.0f;
                mottoLbl.text = Motto;
            }
        }

        if(motdLbl)
        {
            motdLbl.localisationExempt = true;
            if (string.IsNullOrEmpty (MessageOfTheDay))
            {
                motdLbl.alpha = 0.75f;
                motdLbl.text = Lang.Tran ("alliance-motd-empty");
            }
            else
            {
                motdLbl.alpha = 1.0f;
                motdLbl.text = MessageOfTheDay;
            }
        }

        if(this.EmblemSymbol)
        {
            this.EmblemSymbol.Setup(this.Flag);
        }

        if (DataUpdated != null)
        {
            DataUpdated ();
        }
    }

    /// <summary>
    /// Name entry needs at least 4 characters. The maximum comes from config, and input passes
    /// through the name validator.
    /// </summary>
    void HandleChangeNameClicked()
    {
        MessageEntryDialog dialog = MessageEntryDialog.Show(Lang.Tran("name-your-alliance-title"));

        if(dialog)
        {
            dialog.InputHintText = Lang.Tran("dialog-create-alliance-name");
            dialog.InputValue = AllianceName;
            dialog.MinLength = 4;
            dialog.MaxLength = (int)Config.Globals.maxAllianceName;
            dialog.Validate = CharUtils.ValidateNameInput;
            dialog.DisplayMaxMinTextLength = true;

            dialog.Finished += (obj) =>
            {
                if (dialog.Submitted)
                {
                    if (!string.IsNullOrEmpty (dialog.InputValue))
                    {
                        // Newlines become spaces before any further check.
                        dialog.InputValue = dialog.InputValue.Replace ("\n", " ");
                    }

                    if (!string.IsNullOrEmpty (dialog.InputValue))
                    {
                        // A four-character entry that ends in a space, such as "abc ", is dropped.
                        // Longer entries that end in a space are kept.
                        if (!dialog.InputValue.EndsWith (" ") || dialog.InputValue.Length != 4)
                        {
                            // Only a real change refreshes the display and raises DataUpdated.
                            if (dialog.InputValue != AllianceName)
                            {
                                AllianceName = dialog.InputValue;
                                UpdateDisplay ();
                            }
                        }
                    }
                }
            };
        }
    }

    void HandleChangeEmblemClicked()
    {
        // Passes this component to the flag creator.
        FlagCreatorDialog.ShowAlliance(this);
    }

    void HandleChangeMottoClicked()
    {
        MessageEntryDialog dialog = MessageEntryDialog.Show(Lang.Tran("alliance-motto"));

        if(dialog)
        {
            dialog.InputHintText = Lang.Tran("alliance-motto-empty");
            dialog.InputValue = Motto;
            dialog.MinLength = 0;
            dialog.MaxLength = (int)Config.Globals.maxAllianceComment;
            dialog.DisplayMaxMinTextLength = true;

            dialog.Finished += (obj) =>
            {
                // MinLength is 0, so submitting an empty motto clears it and the placeholder is
                // shown again.
                if(dialog.Submitted && dialog.InputValue != Motto)
                {
                    Motto = dialog.InputValue;
                    UpdateDisplay();
                }
            };
        }
    }

    void HandleChangeMotDClicked()
    {
        MessageEntryDialog dialog = MessageEntryDialog.Show(Lang.Tran("alliance-motd"));

        if(dialog != null)
        {
            dialog.InputHintText = Lang.Tran("alliance-motd-empty");
            dialog.InputValue = MessageOfTheDay;
            dialog.MinLength = 0;
            dialog.MaxLength = (int)Config.Globals.maxAllianceComment;
            dialog.DisplayMaxMinTextLength = true;

            dialog.Finished += (obj) =>
            {
                // Same flow as the motto: an empty submission clears the message of the day.
                if(dialog.Submitted && dialog.InputValue != MessageOfTheDay)
                {
                    MessageOfTheDay = dialog.InputValue;
                    UpdateDisplay();
                }
            };
        }
    }

    /// <summary>
    /// Null gives false. Otherwise the name is trimmed and compared with minAllianceName. If the
    /// minimum were 4, "  abc " would trim to "abc" of length 3 and fail.
    /// </summary>
    public bool CanCreateAlliance ()
    {
        string t = AllianceName;
        if (t == null)
        {
            return false;
        }

        t = t.Trim ();
        if (t.Length < Config.Globals.minAllianceName)
        {
            return false;
        }

        return true;
    }
}
