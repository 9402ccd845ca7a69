/*
 * Dialog listing the player's inventory in two table sections: currency rewards from the inventory
 * items, then owned battle boosts, each replaced by a placeholder cell when empty. Populate
 * rebuilds the section lists and the pooled table; it runs on Start, on every InventoryChanged
 * event, and from Update while dirty is set, which UseItem does after a successful use. Each real
 * item reports selection through SelectItem, which keeps a single item selected and mirrors it
 * into the portrait and action button. The first real item is selected after every rebuild.
 */
using System.Collections.Generic;
using comms;
using UnityEngine;
using com.torvinex.wolf.config;

public class InventoryDialog : BaseDialog
{
    [SerializeField]
    private SAPooledUITable table;

    [SerializeField]
    private InventoryHeader header;
    [SerializeField]
    private InventoryCell cell;
    [SerializeField]
    private GameObject Button;
    [SerializeField]
    private UILabel countLbl;
    [SerializeField]
    private PortraitPanelSymbol Portrait;
    [SerializeField]
    private UISprite Background;
    [SerializeField]
    private GameObject emptyPanel;
    [SerializeField]
    private GameObject inventoryPanel;

    private BaseInventoryItem selectedItem;
    private UserProfile profile;
    /// <summary>
    /// Set by UseItem after a successful use and cleared at the end of every Populate, so one
    /// rebuild follows each use.
    /// </summary>
    private bool dirty = true;

    /// <summary>
    /// One list per table section in display order; a list's index selects its header name in
    /// PopulateSectionHandle.
    /// </summary>
    List<List<BaseInventoryItem>> sections = new List<List<BaseInventoryItem>>();
    
    
    protected override void Start()
    {
        base.Start();

        profile = Session.Instance.InitUserProfile();

        this.Populate();

        Dialog.CloseClicked += Close;
        // Removed again in OnDestroy so the inventory stops calling into a destroyed dialog.
        profile.Inventory.InventoryChanged += OnInventoryChange;
	    profile.RoosterData.SetRoosterToCurrentTime(RoosterType.InventoryViewTime, true);
    }

    public void OnDestroy()
    {
        profile.Inventory.InventoryChanged -= OnInventoryChange;
    }

    public void OnInventoryChange()
    {
        Populate();
    }

    protected void Populate ()
	{
        sections.Clear();

	    // Counts real items across both sections; zero shows the empty panel instead of the list.
	    int index = 0;
        int currentSection = 0;
	    int currentCellCount = 0;

	    List<BaseInventoryItem> currencies = new List<BaseInventoryItem>();
		foreach (var invItem in profile.Inventory.Items)
		{
		    // Only currency rewards go into the first section; every other inventory entry is
		    // skipped here.
		    var reward = invItem.reward as CurrencyReward;
		    if (reward == null)
		        continue;

            InventoryItem item = new InventoryItem(profile, invItem, currentSection, currentCellCount);
            item.SelectionChangeListener += SelectItem;
            currencies.Add(item);
		    currentCellCount++;
            index++;
        }
        // An empty section still gets one NoInventoryItem so its header and a placeholder cell are
        // drawn.
        if (currencies.Count == 0)
        {
            currencies.Add(new NoInventoryItem(currentSection, currentCellCount));
        }
	    sections.Add(currencies);

        // Section two starts at cell 0 with currentSection now 1.
        currentCellCount = 0;
        currentSection++;
        {
            List<BaseInventoryItem> items = new List<BaseInventoryItem>();
            if (profile != null && profile.Boosts != null)
            {
	            foreach (var invItem in profile.Boosts.GetOwnedBoosts())
	            {
                    // Each owned boost is wrapped in a new InventoryItemTO carrying a
                    // BattleBoosterReward, so boosts share InventoryItem's display and consume
                    // logic.
                    var to = new com.torvinex.wolf.model.InventoryItemTO();
	                var reward = new BattleBoosterReward
	                {
	                    boost_id = invItem.boost.id
	                };
	                to.reward = reward;
	                to.count = invItem.Count;
                    InventoryItem item = new InventoryItem(profile, to, currentSection, currentCellCount);
                    item.SelectionChangeListener += SelectItem;
                    items.Add(item);
                    index++;
                }
            }
            if (items.Count == 0)
            {
                items.Add(new NoInventoryItem(currentSection, currentCellCount));
            }
            sections.Add(items);
            
            // Headers are drawn by PopulateSectionHandle and cells by PopulateSectionRowHandle.
            table.PopulateSections(sections, PopulateSectionHandle, PopulateSectionRowHandle);

            if (index == 0)
            {
                emptyPanel.SetActiveIfExists(true);
                inventoryPanel.SetActiveIfExists(false);
            }
            else
            {
                emptyPanel.SetActiveIfExists(false);
                inventoryPanel.SetActiveIfExists(true);
                UpdateSelected();
            }
            dirty = false;
        }
    }

    public static InventoryDialog Show()
    {
        UnityAsset res = Config.Shared.uiConfig.inventoryDialog;
        Object prefab = ResourceLoader.Instance.Load(res);
        InventoryDialog dialog = RootUI.AddDialogPrefab<InventoryDialog>(prefab);
        return dialog;
    }

    public override bool IsBlocking {
        get {
            return false;
        }
    }

    public void Battle()
    {
        Close();
        Session.Instance.Scenes.GoToWorldMap();
    }

    /// <summary>
    /// Selects the first item that is not a placeholder, currencies before boosts, and stops; with
    /// only placeholders nothing is selected.
    /// </summary>
    protected void UpdateSelected()
    {
        foreach (var section in sections)
        {
            foreach (var item in section)
            {
                if (item is NoInventoryItem)
                    continue;

                item.Select();
                return;
            }
        }
    }

    private GameObject PopulateSectionHandle (SAPooledUITable table, int sectionIndex)
    {
        // Section 0 maps to currency, 1 to boosts and 2 to spark; a higher index gets a "?"
        // header.
        string[] headers = {"currency", "boosts", "spark"};

        InventoryHeader item = table.GetPooledInstance<InventoryHeader>(header);
        if (sectionIndex < headers.Length)
        {
            string headerName = "Inventory-heading-" + headers[sectionIndex];
            item.Populate(Lang.Tran(headerName));
        }
        else
        {
            item.Populate("?");
        }

        return item.gameObject;
    }
    private  GameObject PopulateSectionRowHandle (SAPooledUITable table, BaseInventoryItem item, int sectionIndex, int cellIndex)
    {
        InventoryCell tableCell = table.GetPooledInstance<InventoryCell>(cell);
        // The table's indices replace the ones passed at construction, so each item records the
        // cell it is actually drawn in.
        item.CellIndex = cellIndex;
        item.SectionIndex = sectionIndex;
        item.Populate(tableCell);
        return tableCell.gameObject;
    }

    /// <summary>
    /// Deselects the previous choice and every other item so one item stays selected, then shows
    /// the new item in the portrait and sets the action button from ShouldShowButton.
    /// </summary>
    public void SelectItem(BaseInventoryItem baseInventoryItem)
    {
        if (selectedItem != null)
        {
            selectedItem.Deselect();
        }

        selectedItem = baseInventoryItem;

        foreach (var section in sections)
        {
            foreach (var item in section)
            {
                if (item != selectedItem)
                {
                    item.Deselect();
                }
            }
        }

        if (Portrait)
        {
            selectedItem.Populate(Portrait);
        }

        if (Button != null)
        {
            Button.SetActive(selectedItem.ShouldShowButton());
        }
    }

    /// <summary>
    /// Use returns true for consumable rewards even while a confirmation dialog is still open; the
    /// list is then rebuilt on the next Update.
    /// </summary>
    public void UseItem()
    {
        if (selectedItem != null)
        {
            if (selectedItem.Use())
            {
                dirty = true;
            }
        }
    }

    protected override void Update ()
    {
        base.Update();
        if (dirty)
        {
            Populate();
        }
    }
}
