/*
 * Lays out a left label, an icon sprite and a right label in one row, separated by InternalSpacing
 * and anchored to this transform's origin by Align. Each setter writes its text or sprite, then
 * calls Reposition, which measures the parts and places their left edges one after another.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class InlineIconSymbol : MonoBehaviour, Symbolic
{		  												  
	public bool InternalMaintainSprite;
	public UILabel InternalLeftLabel;
	public UISprite InternalIconSprite;
	public UILabel InternalRightLabel;
	public int InternalSpacing = 5;
	public TextAlignment Align = TextAlignment.Center;
	
	public void Set(string spriteName, string rightString)
	{
		Set(string.Empty, spriteName, rightString);
	}
	
	public void Set(string leftString, string spriteName, string rightString)
	{
		if (InternalLeftLabel)
		{
			InternalLeftLabel.text = leftString;
		}

		// SetIcon repositions on its own; the later Reposition call also takes in the new right
		// text.
		SetIcon(spriteName);
		
		if (InternalRightLabel)
		{
			InternalRightLabel.text = rightString;
		}
		
		Reposition();
	}

	public void SetLeftText(string leftString)
	{
		if (InternalLeftLabel)
		{
			InternalLeftLabel.text = leftString;
		}
		
		Reposition();
	}

	public void SetRightText(string rightString)
	{
		if (InternalRightLabel)
		{
			InternalRightLabel.text = rightString;
		}
		
		Reposition();
	}
	
	public void SetIcon(string spriteName)
	{
		if (InternalIconSprite)
		{
			InternalIconSprite.spriteName = spriteName;
		}
		
		Reposition();
	}
	
	public void Reposition()
	{
		List<Bounds> boundsList = new List<Bounds>();
		
		float totalWidth = 0;
		
		// This value is passed as NGUI's considerInactive flag, so child widgets are still
		// measured while this object is inactive in the hierarchy.
		bool ignoreInactive = !gameObject.activeInHierarchy;
		
		if (InternalLeftLabel)
		{				   
			Bounds leftBounds = NGUIMath.CalculateRelativeWidgetBounds(InternalLeftLabel.transform, ignoreInactive);
			boundsList.Add(leftBounds);
			// Example: left 40, icon 20, right 60 and spacing 5 give 40 + 5 + 20 + 5 + 60 = 130;
			// no spacing follows the right label.
			totalWidth = totalWidth + leftBounds.size.x + InternalSpacing;
			EnsureOverflow(InternalLeftLabel);
		}
		
		if (InternalIconSprite && !string.IsNullOrEmpty(InternalIconSprite.spriteName))
		{
			Bounds iconBounds = NGUIMath.CalculateRelativeWidgetBounds(InternalIconSprite.transform, ignoreInactive);
			boundsList.Add(iconBounds);
			totalWidth = totalWidth + iconBounds.size.x + InternalSpacing;
		}
		
		if (InternalRightLabel)
		{
			Bounds rightBounds = NGUIMath.CalculateRelativeWidgetBounds(InternalRightLabel.transform, ignoreInactive);
			boundsList.Add(rightBounds);
			totalWidth = totalWidth + rightBounds.size.x;
			EnsureOverflow(InternalRightLabel);
		}
		
		float xPos = 0f;
		
		// For that total of 130, Center starts the row at -65, Right starts it at -130, and Left
		// starts it at 0.
		if (Align == TextAlignment.Center)	{ xPos = -totalWidth * 0.5f; }
		else if (Align == TextAlignment.Right)	{ xPos = -totalWidth; }
		
		
		if (InternalLeftLabel)
		{
			// Bounds are taken from the front of the list in the order they were added, so each
			// condition here must match the measuring pass; an icon without a sprite name is
			// skipped in both.
			Bounds bounds = boundsList[0];
			boundsList.RemoveAt(0);
			Vector3 pos = InternalLeftLabel.transform.localPosition;
			pos.x = xPos;
			xPos = xPos + bounds.size.x + InternalSpacing;
			// A left pivot makes x the left edge; in the example the three parts land at -65, -20
			// and 5.
			InternalLeftLabel.pivot = UIWidget.Pivot.Left;
			InternalLeftLabel.transform.localPosition =  pos;
		}
		
		if (InternalIconSprite && !string.IsNullOrEmpty(InternalIconSprite.spriteName))
		{
			Bounds bounds = boundsList[0];
			boundsList.RemoveAt(0);
			Vector3 pos = InternalIconSprite.transform.localPosition;
			pos.x = xPos;
			xPos = xPos + bounds.size.x + InternalSpacing;
			InternalIconSprite.pivot = UIWidget.Pivot.Left;
			InternalIconSprite.transform.localPosition =  pos;
		}
		
		if (InternalRightLabel)
		{
			Bounds bounds = boundsList[0];
			Vector3 pos = InternalRightLabel.transform.localPosition;
			pos.x = xPos;
			xPos = xPos + bounds.size.x + InternalSpacing;
			InternalRightLabel.pivot = UIWidget.Pivot.Left;
			InternalRightLabel.transform.localPosition =  pos;
		}
	}
	
	private void EnsureOverflow(UILabel label)
	{
		// Clamped or shrunk labels are switched to free resizing, so their measured bounds follow
		// their text, and a debug log names the object.
		if (label.overflowMethod == UILabel.Overflow.ClampContent || label.overflowMethod == UILabel.Overflow.ShrinkContent)
		{
			label.overflowMethod = UILabel.Overflow.ResizeFreely;
			Logger.DebugCh("UI", "InlineIconSymbol requires resize freely or resize height. Changed automatically @" + NGUITools.GetHierarchy(label.gameObject), label.gameObject);
		}
	}
}
