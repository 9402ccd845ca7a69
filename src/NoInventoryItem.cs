/// <summary>
/// Placeholder entry for an empty inventory section: count zero, cannot be used or consumed, shows
/// no button or portrait, and switches its cell to the no-item view with no item attached.
/// </summary>
public class NoInventoryItem : BaseInventoryItem
{
    public NoInventoryItem(int sectionIndex, int cellIndex) : base(sectionIndex, cellIndex)
    {
    }

    override public int Count()
	{
        return 0;
	}

	override public bool Consume ()
	{
        return false;
	}

	override public bool Use ()
	{
        return false;
	}

    public override void Populate(PortraitPanelSymbol portrait)
    {
    }

    public override void Populate (InventoryCell uiCell)
    {
        uiCell.SetItem(null);
        uiCell.noItemContainer.SetActiveIfExists(true);
        uiCell.itemContainer.SetActiveIfExists(false);
    }

    public override bool ShouldShowButton()
    {
        return false;
    }
}
