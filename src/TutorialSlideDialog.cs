/*
 * Looks up a slide in the shared config, instantiates its dialog prefab and fills the title,
 * button text and panels from the slide's items. Items go into a pooled table or into a fixed
 * panel list, and panels with no matching item are hidden.
 */
using System.Collections.Generic;
using com.torvinex.wolf.config;
using UnityEngine;

public class TutorialSlideDialog : BaseDialog
{
	public TutorialSlideDialog()
	{
	}

	/// <summary>
	/// An id with no matching slide shows nothing.
	/// </summary>
	public static void ShowDialog(string slideId)
	{
		TutorialSlide slide = Config.Shared.GetTutorialSlideById(slideId);
		if (slide != null)
		{
			TutorialSlideDialog.ShowDialog(slide);
		}
	}

	public static BaseDialog ShowDialog(TutorialSlide slide)
	{
		GameObject prefab = (GameObject)ResourceLoader.Instance.Load(slide.dialogPrefab);
		TutorialSlideDialog tutorialSlideDialog = RootUI.AddDialogPrefab<TutorialSlideDialog>(prefab);
		tutorialSlideDialog.Setup(slide);
		return tutorialSlideDialog;
	}

	private void Setup(TutorialSlide slide)
	{
		this.titleLabel.text = Lang.Tran(slide.title, null);
		this.button.SetText(Lang.Tran(slide.cta, null), 0);
		// A visibleItems of 0 means all items are visible. Dragging is enabled only when there are
		// more items than visible ones, so 5 items with 3 visible can be dragged.
		int visibleCount = (slide.visibleItems == 0) ? slide.items.Length : slide.visibleItems;
		if (this.table != null)
		{
			this.table.CreateDragCollider = (slide.items.Length > visibleCount);
			GameObject panelPrefab = (GameObject)ResourceLoader.Instance.Load(slide.panelPrefab);
			TutorialSlidePanel prefab = panelPrefab.GetComponent<TutorialSlidePanel>();
			this.table.Populate<TutorialSlidePanel, TutorialSlideItem>(prefab, slide.items, delegate(TutorialSlidePanel panel, TutorialSlideItem item)
			{
				panel.Setup(item);
			});
		}
		if (this.panels != null)
		{
			int index = 0;
			// With 4 panels and 2 items, the first two are filled and the other two are hidden.
			foreach (TutorialSlidePanel tutorialSlidePanel in this.panels)
			{
				if (slide != null && slide.items != null && index < slide.items.Length)
				{
					TutorialSlideItem item = slide.items[index];
					tutorialSlidePanel.Setup(item);
					tutorialSlidePanel.gameObject.SetActive(true);
				}
				else
				{
					tutorialSlidePanel.gameObject.SetActive(false);
				}
				index++;
			}
		}
	}

	/// <summary>
	/// Overridden with an empty body, so pressing Esc runs no close logic here.
	/// </summary>
	public override void CloseFromEscKey()
	{
	}

	[SerializeField]
	private UILabel titleLabel;

	[SerializeField]
	private ButtonSymbol button;

	[SerializeField]
	private SAPooledUITable table;

	[SerializeField]
	private List<TutorialSlidePanel> panels;
}
