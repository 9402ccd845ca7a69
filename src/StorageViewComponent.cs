/*
 * Shows how full a building's resource storage is by toggling the children of a spawned resource
 * prefab, and spawns an effect when the stored amount rises. OnInit reads the building template,
 * subscribes to the storage's change events and draws the first state. Each change of the stored
 * type redraws the level. OnRelease unsubscribes.
 */
using UnityEngine;
using com.torvinex.wolf.config;

public sealed class StorageViewComponent : ViewComponent {
	
	private ResourceType resourceType;
	
	private EntityResourceStorage resourceStorage;
	
	private GameObject effectPrefab;
	
	private bool firstChangeOccurred;

	private GameObject resources;

	/// <summary>
	/// (Re)sets the fullness of the storage, hiding and showing levels as needed.
	/// </summary>		
	private void UpdateStageVisuals() 
	{			
		int amount = resourceStorage.Resources.Get(resourceType);
		
		int cap = resourceStorage.TemplateAsBuilding.resourceStorageAmount;
		ActivateBasedOnFullness(resources, amount, cap);
	}

	private static void ActivateBasedOnFullness(GameObject list, int amount, int cap){
		if(list == null){
			return;
		}
		int childCount = list.transform.childCount;
		if(childCount <= 0){
			return;
		}
		// Amount over cap, clamped to 0..1, is scaled by the child count and rounded, minus one,
		// giving the highest child index to show. For example, 450 of 1000 with 4 children gives
		// 1.8, which rounds to 2, so count is 1 and children 0 and 1 show. An amount of zero gives
		// -1 and hides the whole list.
		float fullness = Mathf.Clamp01((float)amount/(float)cap);
		int count = Mathf.RoundToInt(fullness * childCount) - 1;
		if(count >= 0){
			list.SetActive(true);
			for(int i = 0; i < childCount; i++){
				list.transform.GetChild(i).gameObject.SetActive(count >= i);
			}
		} else {
			list.SetActive(false);
		}
	}
	
	/// <summary>
	/// Handles the resource change notification from the resource storage.
	/// </summary>
	/// <param name='type'>
	/// Type.
	/// </param>
	/// <param name='amount'>
	/// Amount.
	/// </param>
	/// <param name='diff'>
	/// Diff.
	/// </param>
	private void HandleResourceChanged(ResourceType type, int amount, int diff) {
		if (type == resourceType) {
			UpdateStageVisuals();
			// The first matching notification after OnInit never spawns the effect, so only later
			// increases do.
			if (effectPrefab != null && diff > 0 && firstChangeOccurred) {
				Instantiate(effectPrefab, transform.position, Quaternion.identity);
			}
			firstChangeOccurred = true;
		}
	}

	public override void OnInit() 
	{
		base.OnInit();
		firstChangeOccurred = false;
		BuildingTemplate buildingTemplate = Entity.TemplateAsBuilding;
		resourceStorage = Entity.FindComponent<EntityResourceStorage>();
		if(buildingTemplate != null) {
			BattleConfig cfg = Config.WorldConfig;
			
			// store what can be stored
			if(buildingTemplate.resourceStorageAmount > 0) {
				resourceType = buildingTemplate.resourceStorageType;
				resourceStorage.Resources.Changed += HandleResourceChanged;
									
				if(cfg.goldStoringEffect != null) {
					effectPrefab = (GameObject)ResourceLoader.Instance.Load(cfg.goldStoringEffect);
				}

				if(buildingTemplate.resourcePrefab != null) {
					resources = Instantiate(ResourceLoader.Instance.Load(buildingTemplate.resourcePrefab), transform.position, Quaternion.identity) as GameObject;
					// The prefab is parented to the building, then given zero local position and
					// rotation, so it sits on the building.
					resources.transform.parent = transform;
					resources.transform.localPosition = Vector3.zero;
					resources.transform.localRotation = Quaternion.identity;
				}
			} else {
				Logger.Warn("The current building does not store any resources", this);
			}
			// This also runs when nothing is stored, and with no prefab spawned,
			// ActivateBasedOnFullness returns at its null check.
			UpdateStageVisuals();
		}
	}

	public override void OnRelease()
	{
		if(resourceStorage != null){
			resourceStorage.Resources.Changed -= HandleResourceChanged;
		}
	}
	
	public static bool NeedsStorageVisuals(BuildingTemplate buildingTemplate) {
		// This matches the case in which OnInit spawns the fullness visuals: the template has
		// storage capacity and names a resource prefab.
		if(buildingTemplate.resourceStorageAmount > 0 && buildingTemplate.resourcePrefab != null) {
			return true;
		} else {
			return false;
		}
	}	
}
