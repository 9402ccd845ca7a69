/*
 * Shows one faction's details before the player commits to it. Setup fills the title, the details
 * panel, every FactionSpecificComponent found under the dialog in Awake and the confirm button
 * text, then plays the faction's welcome sound. SelectClicked and ConfirmClicked each enqueue
 * their own command, close the parent dialog, go to the home world and then close this dialog.
 */
using UnityEngine;
using com.torvinex.wolf.config;
using comms;

public class FactionDetailsDialog : BaseDialog
{
    [SerializeField]
    FactionDetails details = null;

    [SerializeField]
    ButtonSymbol confirmButton = null;

    BaseDialog parent;
    FactionConfig faction;

    FactionSpecificComponent[] specific;

    void Awake()
    {
        specific = GetComponentsInChildren<FactionSpecificComponent>();
    }

    public void Setup(FactionConfig faction, BaseDialog parent)
    {
        // The parent is kept so that either choice button can close it along with this dialog.
        this.parent = parent;
        this.faction = faction;

        Dialog.Title = Lang.Tran(faction.name);

        if (details != null)
        {
            details.Setup(faction);
        }

        if (specific != null && specific.Length > 0)
        {
            var factionID = FactionUtils.ResolveFaction(faction);

            for (int i = 0; i < specific.Length; ++i)
            {
                specific[i].SetForFaction(factionID);
            }
        }

        if (confirmButton)
        {
            confirmButton.SetText(Lang.Tran(faction.joinButtonText));
        }

        // The sound event name is the faction's audio prefix plus "welcome", with "_ja" added when
        // the current language is Japanese; prefix P gives "Pwelcome" or "Pwelcome_ja".
        var audioPrefix = faction.audioPrefix + "welcome";
        if(Lang.CurrentLanguage.ToLower() == "ja") {
            audioPrefix += "_ja";
        }
        Sound.PostEvent(audioPrefix);
    }

    public void SelectClicked()
    {
        SelectFactionCommand.CreateAndEnqueue(faction);

        if (parent)
        {
            parent.Close();
        }

        Session.Instance.Scenes.GoToHomeWorld();

        Close();
    }

    public void ConfirmClicked()
    {
        ConfirmFactionCommand.CreateAndEnqueue(faction);

        if (parent)
        {
            parent.Close();
        }

        Session.Instance.Scenes.GoToHomeWorld();

        Close();
    }
}
