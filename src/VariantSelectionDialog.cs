/*
 * Shows a dialog that lists a building's variants in a pooled table. Clicking a row queues a
 * command to switch that building to the row's variant and closes the dialog.
 */
using com.torvinex.wolf.config;
using UnityEngine;

public class VariantSelectionDialog : BasicDialog
{
    [SerializeField]
    private VariantInfo gridPrefab;
    [SerializeField]
    private SAPooledUITable variantTable;

    public static VariantSelectionDialog Show(EntityBuilding building)
    {
        var go = RootUI.AddDialogPrefab(ResourceLoader.Instance.Load<GameObject>(Config.UIConfig.variantSelectionDialog));
        var dialog = go.GetComponent<VariantSelectionDialog>();

        dialog.Setup(building);
        return dialog;
    }

    void Setup(EntityBuilding building)
    {
        if (variantTable && gridPrefab)
        {
            variantTable.Populate<VariantInfo, EntityVariantTemplate>(gridPrefab, building.TemplateAsBuilding.variants, (VariantInfo ui, EntityVariantTemplate variant) =>
            {
                ui.Setup(variant);

                // Each row prefab must carry a ButtonSymbol; the click handler captures both the
                // building and this row's variant.
                var button = ui.GetComponent<ButtonSymbol>();
                button.OnClick += (obj) =>
                {
                    comms.SwitchBuildingVariantCommand.Enqueue(building, variant.name);
                    Close();
                };
            });
        }
    }

}
