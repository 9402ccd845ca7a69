/*
 * Dialog for creating an alliance. It shows the creation cost and keeps the create button in step
 * with the AllianceSettingsComponent on the same object. Submit pays the cost, sends the create
 * command with the component's values and destroys the dialog. A static flag makes Show return
 * null while a creation is pending.
 */
using UnityEngine;
using com.torvinex.wolf;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;

public class CreateAllianceDialog : BaseDialog
{
    [SerializeField]
    ResourceAmountSymbol    CreateCost;

    [SerializeField]
    ButtonSymbol            CreateAlliance;

    AllianceSettingsComponent allianceSettingsComponent;

    // Flag to determine whether the dialog should appear
    static bool displayDialog = true;

    protected override void Start()
    {
        if (CreateCost)
        {
            CreateCost.SetCost(Config.Shared.globals.allianceCreateCost);
        }

        allianceSettingsComponent = GetComponent<AllianceSettingsComponent>();
        // Re-evaluates the button after every settings edit. The subscription is removed in
        // OnDestroy.
        allianceSettingsComponent.DataUpdated += ButtonState;

        ButtonState();

        base.Start();
    }

    void OnDestroy()
    {
        allianceSettingsComponent.DataUpdated -= ButtonState;
    }

    void ButtonState()
    {
        if (CreateAlliance != null)
        {
            var canJoin = allianceSettingsComponent.CanCreateAlliance ();
            // Sets both the visual state and the enabled flag from the same check.
            CreateAlliance.SetState (canJoin ? ButtonSymbol.ButtonState.Normal : ButtonSymbol.ButtonState.Disabled);
            if(canJoin)
            {
                CreateAlliance.Enable ();
            }
            else
            {
                CreateAlliance.Disable ();
            }
        }
    }

    public void Submit()
    {
        if (allianceSettingsComponent.CanCreateAlliance())
        {
            // Cleared before paying, so a second Show cannot open another create dialog while the
            // result is pending.
            displayDialog = false;
            com.torvinex.wolf.config.Resource createReq = Config.Shared.globals.allianceCreateCost;
            Requirements.Act (createReq, (result) =>
            {
                if (result.Success)
                {
                    comms.CreateAllianceCommand.StartCoroutine(allianceSettingsComponent.AllianceName, allianceSettingsComponent.MessageOfTheDay, allianceSettingsComponent.Motto, allianceSettingsComponent.Type, allianceSettingsComponent.Flag);
                }
                else
                {
                    displayDialog = true;
                }
            });

            // The dialog is destroyed right after Act is called, not from inside the callback.
            Object.Destroy(gameObject);
        }
    }

    // Function to call when the player has received the necessary commands to enter an alliance
    public static void PlayerCanJoinAlliance()
    {
        displayDialog = true;
    }

    public static CreateAllianceDialog Show()
    {
        if (displayDialog)
        {
            GameObject uiPrefab = ResourceLoader.Instance.LoadWithFallback(
                (GameConfig config) => config.uiConfig.createAllianceDialog) as GameObject;

            var dialog = RootUI.AddDialogPrefab<CreateAllianceDialog> (uiPrefab);
            
            return dialog;
        }

        // Returns null while a creation is pending.
        return null;
    }
}
