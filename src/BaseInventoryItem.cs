using System;

/// <summary>
/// One entry of the inventory dialog's table, at a section and cell. Select tells the listeners
/// (the dialog) which item is now chosen; the cell showing the item marks it while it is selected.
/// </summary>
public abstract class BaseInventoryItem
{
	public int SectionIndex;
	public int CellIndex;

	public bool Selected { get; private set; }

	public event Action<BaseInventoryItem> SelectionChangeListener;

	protected BaseInventoryItem(int sectionIndex, int cellIndex)
	{
		SectionIndex = sectionIndex;
		CellIndex = cellIndex;
	}

	public abstract int Count();

	public abstract bool Consume();

	public abstract bool Use();

	public abstract void Populate(PortraitPanelSymbol portrait);

	public abstract void Populate(InventoryCell uiCell);

	public abstract bool ShouldShowButton();

	public void Select()
	{
		Selected = true;
		if (SelectionChangeListener != null)
		{
			SelectionChangeListener(this);
		}
	}

	public void Deselect()
	{
		Selected = false;
	}
}
