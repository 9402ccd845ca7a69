/*
 * Lists the troops available for an outpost and reports the chosen troop to a callback before
 * closing.
 */
using System;
using com.torvinex.wolf.config;

public class OutpostTroopSelectorDialog : BaseDialog {

    public OutpostTroopSelectorItem ItemPrefab;
    public SAPooledUITable Grid;

    private Action<TroopTemplate> onTroopSelected;
    private TroopAssignableBuilding outpost;

    /// <summary>
    /// Populate runs in Start rather than in Show, and by then Show has assigned the outpost and
    /// the callback.
    /// </summary>
    protected override void Start() {
        base.Start();
        Populate();
    }

    private void Populate() {
        var list = Session.Instance.Profile.Troops.GetTroopsAvailableForOutpost(this.outpost);
        Grid.Populate(ItemPrefab, list, (ui, item)=>{
            ui.Setup(item, (troop) => {
                // The callback is optional; the dialog closes after a pick whether or not a
                // callback was given.
                if(onTroopSelected != null) {
                    onTroopSelected(troop);
                }
                Close();
                
            });
        });
    }

    public static OutpostTroopSelectorDialog Show(TroopAssignableBuilding outpost, Action<TroopTemplate> onTroopSelected) {
        var prefab = ResourceLoader.Instance.Load(Config.Shared.uiConfig.outpostTroopSelectorDialog);
        var dialog = RootUI.AddDialogPrefab(prefab).GetComponent<OutpostTroopSelectorDialog>();
        dialog.onTroopSelected = onTroopSelected;
        dialog.outpost = outpost;
        return dialog;
    }
}
