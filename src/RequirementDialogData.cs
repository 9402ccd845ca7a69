using System;
using com.torvinex.wolf.config;

/// <summary>
/// What a requirement dialog shows: title, description and call to action, an optional resource
/// cost to pay instead, and the prefab to use (the default one when Dialog is null). Callback gets
/// true when the player took the action, false when the dialog was dismissed.
/// </summary>
public class RequirementDialogData
{
	public string Title;
	public string Desc;
	public string CTA;
	public Resource ResourceCost;
	public bool FreeTopup;
	public UnityAsset Dialog;
	/// <summary>
	/// The building the requirement is about, for dialogs that show or point at it.
	/// </summary>
	public BuildingTemplate buildingTemplate;
	public Action<bool> Callback;
}
