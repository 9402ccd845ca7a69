/*
 * Wraps a dialog frame: title and description labels, filled from localisation keys in Awake, and
 * close and back buttons whose clicks are forwarded to CloseClicked and BackClicked when those are
 * set. Showing or hiding the back button also slides the title, so it starts beside the button or
 * in its place.
 */
using UnityEngine;
using System;
						  
public class DialogSymbol : MonoBehaviour, Symbolic
{
	public Action CloseClicked;
	public Action BackClicked;
	public UILabel TitleLabel;
	public UILabel DescLabel;
	public ButtonSymbol CloseButton;
	public ButtonSymbol BackButton;
	public string TitleLocalKey;
	public bool TitleLocExempt;
	public string DescLocalKey;
	public bool DescLocExempt;

	protected virtual void Awake()
	{
		if (!string.IsNullOrEmpty(TitleLocalKey))
		{
			// The label's current text is passed to SALang.Tran along with the key.
			this.Title = SALang.Tran(TitleLocalKey, Title);
		}

		if (!string.IsNullOrEmpty(DescLocalKey))
		{
			this.Desc = SALang.Tran(DescLocalKey, Desc);
		}

		if (TitleLabel != null && TitleLocExempt)
		{
			TitleLabel.localisationExempt = true;
		}

		if (DescLabel != null && DescLocExempt)
		{
			DescLabel.localisationExempt = true;
		}
	}

	public string Title
	{
		get { return TitleLabel ? TitleLabel.text : null; }
		set
		{
			if (TitleLabel)
			{
				TitleLabel.text = value;
			}
		}
	}

	public string Desc
	{
		get { return DescLabel ? DescLabel.text : null; }
		set
		{
			if (DescLabel)
			{
				// An empty or null description hides its label.
				DescLabel.gameObject.SetActive(!string.IsNullOrEmpty(value));
				DescLabel.text = value;
			}
		}
	}

	public void OnCloseClicked()
	{
		if (CloseClicked != null)
		{
			CloseClicked();
		}
	}

	public void OnBackClicked()
	{
		if(BackClicked != null)
		{
			BackClicked();
		}
	}

	public void SetBackButtonVisible(bool visible)
	{
		GameObjectUtils.SetActiveIfExists(BackButton, visible);
		if (TitleLabel && BackButton)
		{
			Vector3 pos = TitleLabel.transform.localPosition;
			// Bounds include inactive widgets, so the button can still be measured right after it
			// has been hidden.
			Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(BackButton.transform, true);
			if(visible)
			{
				Vector3 bpos = BackButton.transform.localPosition;
				pos.x = bpos.x + bounds.max.x + 10f;
			}
			else
			{
				Vector3 bpos = BackButton.transform.localPosition;
				pos.x = bpos.x + bounds.min.x;
			}
			TitleLabel.transform.localPosition = pos;
		}
	}
}
