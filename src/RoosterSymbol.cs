/*
 * Shows a count badge whose count is passed in or polled from a RoosterDelegate, both when the
 * delegate is set and, if RefreshEveryFrame is on, every frame.
 */
using UnityEngine;

public class RoosterSymbol : MonoBehaviour, Symbolic
{
	public int CapValue = 9;
	public bool RefreshEveryFrame;
	public UILabel Label;
	public GameObject Rooster;

	
	// Used to programatically force the depth of the child widgets
	public int overrideDepth = -1;
	
	private RoosterDelegate roosterDelegate;

	public void Awake()
	{
		if (overrideDepth >= 0)
		{
			UIWidget[] widgets = GetComponentsInChildren<UIWidget>();
			if (widgets.Length > 0)
			{
				int minDepth = int.MaxValue;
				foreach (UIWidget widget in widgets)
				{
					minDepth = Mathf.Min(minDepth, widget.depth);
				}
				
				int nextDepth = overrideDepth;
				
				foreach (UIWidget widget in widgets)
				{
					// The lowest depth becomes overrideDepth, and each later widget in child order
					// gets one more: depths 3, 7, 5 with override 10 become 10, 15, 14.
					widget.depth = widget.depth - minDepth + nextDepth;
					nextDepth++;
				}
			}
		}
	}

	public void Start()
	{
	}
	
	private void Update() 
	{
		if (RefreshEveryFrame)
		{
			Refresh();
		}
	}

	public void SetRoosterFormula(RoosterDelegate rDelegate)
	{
		roosterDelegate = rDelegate;
		Refresh();
	}

	public void Refresh()
	{
		if (roosterDelegate != null)
		{
			int count = roosterDelegate();
			Refresh(count);
		}
	}

	public void Refresh(int count)
	{
		if(Label != null)
		{
			if (count > 0) {
				if (CapValue >= 0 && count <= CapValue) {
					Label.text = count.ToString();
				} else {
					// Counts above CapValue, or any count when CapValue is negative, show the
					// translated non-numeric text; with CapValue 9, a count of 12 does.
					Label.text = Lang.Tran("RoosterNonNumeric", "!");
				}
			} else {
				Label.text = string.Empty;
			}
		}
		
		if(Rooster != null)
		{
			// Counts of zero or less clear the label and hide the badge.
			Rooster.SetActive(count > 0);
		}
	}
}
