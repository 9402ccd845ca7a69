/*
 * Invalidates the sibling UIPanel every frame, from the first Update after Start has cached it.
 */
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class ForcePanelRedraw : MonoBehaviour 
{
	private UIPanel panel;
	
	private void Start()
	{
		panel = GetComponent<UIPanel>();	
	}
	
	private void Update()
	{
		if(panel)
		{
			panel.Invalidate(true);
		}
	}
}
