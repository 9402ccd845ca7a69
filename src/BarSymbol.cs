/*
 * Drives an NGUI bar showing a main and a secondary value against one shared Cap, with optional
 * title and number labels. Setting a value stores it and assigns the matching Displayed property,
 * whose setter resizes or fills the bar widget and redraws its label. A filled radial sprite gets
 * a fill amount, and any other widget gets a pixel width scaled to the background width. Changing
 * Cap redraws both bars so they stay in proportion.
 */
using UnityEngine;
using System;

public class BarSymbol : MonoBehaviour, Symbolic
{
	//For simplicity they are public. Doing as little as possible as Symbols
	public UILabel InternalTitleLabel;
	public UILabel InternalValueLabel;
	public UILabel InternalSecondaryValueLabel;
	public UIWidget InternalMainBar;
	public UIWidget InternalSecondaryBar;
	public UIWidget InternalBarBackground;
	public int InternalBarWidthOffset;

	public bool UpdateValueString = true;

	public float MainValue { get; private set; }
	public float SecondaryValue { get; private set; }
	public float Cap { get; private set; }

	public string Title
	{
		get
		{
			return InternalTitleLabel ? InternalTitleLabel.text : null;
		}
		set
		{
			if (InternalTitleLabel)
			{
				InternalTitleLabel.text = value;
			}
		}
	}

	public void SetValueString(string value)
	{
		if (InternalValueLabel)
		{
			// Once a custom string is set, DisplayedMainValue stops overwriting it with the
			// formatted number; the secondary label is not affected.
			UpdateValueString = false;
			InternalValueLabel.text = value;
		}
	}

	public void SetCap(float value)
	{
		if (Cap != value)
		{
			Cap = value;
			// Both bars are redrawn against the new Cap; these calls pass no cap, so they never
			// change Cap again.
			this.SetValue(MainValue);
			this.SetSecondaryValue(SecondaryValue);
		}
	}

	public void SetValue(float value, float cap = 0f)
	{
		// A cap of zero or less keeps the current Cap. When the cap changes, the secondary bar is
		// redrawn first, and the main bar is drawn below.
		if (cap > 0f)
		{
			if (Cap != cap)
			{
				Cap = cap;
				this.SetSecondaryValue(SecondaryValue);
			}
			Cap = cap;
		}
		MainValue = value;
		DisplayedMainValue = value;
	}

	public void SetSecondaryValue(float value, float cap = 0f)
	{
		if (cap > 0f)
		{
			if (Cap != cap)
			{
				Cap = cap;
				this.SetValue(MainValue);
			}
			Cap = cap;
		}
		SecondaryValue = value;
		DisplayedSecondaryValue = value;
	}

	private float displayedMainValue = -1f;
	public float DisplayedMainValue
	{
		get { return displayedMainValue; }
		set
		{
			displayedMainValue = value;
			if (InternalMainBar)
			{
				SetBarValue(InternalMainBar, value);
			}

			if (UpdateValueString)
			{
				DrawValueString();
			}
		}
	}

	private float displayedSecondaryValue = -1f;
	public float DisplayedSecondaryValue
	{
		get { return displayedSecondaryValue; }
		set
		{
			displayedSecondaryValue = value;
			if (InternalSecondaryBar)
			{
				SetBarValue(InternalSecondaryBar, value);
			}

			DrawSecondaryValueString();
		}
	}

	private int GetBarWidth(float value)
	{
		float barMaxWidth;
		if (InternalBarBackground)
		{
			// Example: background 200, offset -4, Cap 50 and value 30 give 30 * 196 / 50 = 117.6,
			// truncated to 117 and clamped to 0..196.
			barMaxWidth = InternalBarBackground.width + InternalBarWidthOffset;
		}
		else
		{
			if (InternalBarWidthOffset == 0)
			{
				// Without a background, the first measured bar width is stored in the offset and
				// used as the full width on later calls.
				InternalBarWidthOffset = !InternalSecondaryBar ? InternalMainBar.width : InternalSecondaryBar.width;
			}
			barMaxWidth = InternalBarWidthOffset;
		}

		return (int)Mathf.Clamp(value * barMaxWidth / Cap, 0, barMaxWidth);
	}

	private void DrawValueString()
	{
		if (InternalValueLabel)
		{
			InternalValueLabel.text = StringUtils.AddCommasToNumber(displayedMainValue);
		}
	}

	private void DrawSecondaryValueString()
	{
		if (InternalSecondaryValueLabel)
		{
			InternalSecondaryValueLabel.text = StringUtils.AddCommasToNumber(displayedSecondaryValue);
		}
	}

	private void SetBarValue(UIWidget widget, float value)
	{
		if (IsRadial(widget))
		{
			UISprite sprite = (UISprite)widget;
			// Fill is value over Cap, with Cap taken as at least 1: value 25 and Cap 100 give
			// 0.25.
			sprite.fillAmount = Mathf.Clamp01(value / Mathf.Max(Cap, 1));
		}
		else
		{
			int width = GetBarWidth(value);
			widget.width = width;
			// A zero-width bar is hidden rather than drawn.
			widget.gameObject.SetActive(width > 0);
		}
	}

	private bool IsRadial(UIWidget widget)
	{
		if (widget is UISprite)
		{
			UISprite sprite = (UISprite)widget;
			return sprite.type == UIBasicSprite.Type.Filled
				   &&
				   (
						sprite.fillDirection == UIBasicSprite.FillDirection.Radial90 ||
						sprite.fillDirection == UIBasicSprite.FillDirection.Radial180 ||
						sprite.fillDirection == UIBasicSprite.FillDirection.Radial360
					);
		}

		return false;
	}

	public int BarWidth
	{
		get { return InternalBarBackground ? InternalBarBackground.width : 0; }
		set
		{
			if (InternalBarBackground)
			{
				InternalBarBackground.width = value;
			}
			// Both bars move to minus half the width, truncated toward zero: 151 gives -75.
			Vector3 pos = new Vector3(-(int)(0.5f * value), 0f, 0f);
			if (InternalMainBar)
			{
				InternalMainBar.transform.localPosition = pos;
			}
			if (InternalSecondaryBar)
			{
				InternalSecondaryBar.transform.localPosition = pos;
			}
		}
	}
}
