/*
 * Tracks the troop the player selected for a technique tap and draws overlays for it: a marker on
 * the troop, a range circle and markers on valid targets. SetSelectedTroop toggles the selection,
 * adjusts the world tick rate and swaps HUD objects. Update drops the selection once the troop is
 * removed, dies or techniques are no longer allowed, and otherwise refreshes the overlays every
 * frame. IsValidTargetAtMousePoint tests taps against the target overlay positions.
 */
using UnityEngine;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

public class TechniqueTapController : MonoBehaviour
{	
	private TileEntity selectedTroop;
	public GameObject TroopOverlayPrefab;
	public GameObject TroopRadiusOverlayPrefab;
	public GameObject BuildingOverlayPrefab;
	/// <summary>
	/// These overlays belong to the current selection only and are destroyed by
	/// RemoveOverlaysFromSelected.
	/// </summary>
	private GameObject troopOverlay;
	private GameObject troopRadiusOverlay;
	private List<GameObject> buildingOverlays;
	/// <summary>
	/// -1 means the radius is not yet computed for the current troop.
	/// </summary>
	private float troopRadius = -1;
	public List<GameObject> hideWhileActive;
	public List<GameObject> showWhileActive;
	
	/// <summary>
	/// Cached view component of the selected troop. It is cleared on deselect, so the next troop
	/// looks up its own.
	/// </summary>
	private ViewComponent viewComp;
	
	public TileEntity GetSelectedTroop()
	{
		return selectedTroop;
	}
	
	void Update()
	{
		if(selectedTroop != null)
		{
			if(selectedTroop.IsRemoved || !selectedTroop.Status.Alive || !selectedTroop.World.MayDeployTechnique())
			{
				SetSelectedTroop(null);
			}
			else
			{
				RefreshSelectedOverlays();
			}
		}
	}
	
	public TileEntity SetSelectedTroop(TileEntity selected)
	{
		// Selecting the troop that is already selected deselects it.
		if(selected == selectedTroop)
			selected = null;
		
		// The old overlays are removed before the field changes because they belong to the
		// previous troop.
		if(selectedTroop != null)
			RemoveOverlaysFromSelected();
		
		selectedTroop = selected;
		
		RefreshSelectedOverlays();

		if(selected != null)
        {
			float multiplier = GameFeatures.Instance.TechniqueTap_TickRate;

			// Only multipliers below 1 are applied. The modifier is removed on every deselect,
			// whether or not it was added.
			if(multiplier < 1)
				WorldView.Current.AddTickRateMultiplier(TickRateModifier.TechniqueTap, multiplier);
		}
		else
		{
			WorldView.Current.RemoveTickRateMultiplier(TickRateModifier.TechniqueTap);
		}

		// The hide list is active only when nothing is selected, and the show list only while a
		// troop is selected.
		if(GameFeatures.Instance.TechniqueTap_HideHud)
		{
			if(hideWhileActive != null)
			{
				foreach(GameObject obj in hideWhileActive)
				{
					if(obj != null)
					{
						obj.SetActive(selectedTroop == null);
					}
				}
			}

			if(showWhileActive != null)
			{
				foreach(GameObject obj in showWhileActive)
				{
					if(obj != null)
					{
						obj.SetActive(selectedTroop != null);
					}
				}
			}
		}
		// Returns the new selection, which is null after a toggle-off.
		return selectedTroop;
	}
	
	private void RefreshSelectedOverlays()
	{
		if(selectedTroop != null)
		{
			// The view lookup repeats each refresh until it succeeds. Overlays are parented to the
			// found view and created only once per selection.
			if(viewComp == null)
			{
				EntityView view = WorldView.Current.FindView(selectedTroop);
				if(view != null)
					viewComp = view.FindViewComponent<TroopViewComponent>();
			}
			if(viewComp != null)
			{
				if(GameFeatures.Instance.TechniqueTap_HighlightSelectedTroop && TroopOverlayPrefab != null && troopOverlay == null)
				{
					troopOverlay = GameObject.Instantiate<GameObject>(TroopOverlayPrefab);
					troopOverlay.transform.parent = viewComp.transform;
					troopOverlay.transform.localPosition = Vector3.zero;
				}

				if(GameFeatures.Instance.TechniqueTap_HighlightSelectedTroopRadius && TroopRadiusOverlayPrefab != null && troopRadiusOverlay == null)
				{
					troopRadiusOverlay = GameObject.Instantiate<GameObject>(TroopRadiusOverlayPrefab);
					troopRadiusOverlay.transform.parent = viewComp.transform;
					troopRadiusOverlay.transform.localPosition = Vector3.zero;
					// The range falls back to 1 when the troop has no technique.
					if(troopRadius < 0)
					{
						troopRadius = 1;
						if(selectedTroop != null && selectedTroop.TemplateAsTroop != null && EntityConfigUtils.GetTechnique(selectedTroop.TemplateAsTroop) != null)
						{
							troopRadius = EntityConfigUtils.GetTechnique(selectedTroop.TemplateAsTroop).techniqueRange;
						}
					}
					// Dividing by the parent's scale keeps the circle scaled by troopRadius in
					// world terms. For example, range 4 under a parent scaled 2 gives a local
					// scale of 2.
					troopRadiusOverlay.transform.localScale = new Vector3(troopRadius / viewComp.transform.localScale.x,
					                                                      troopRadius / viewComp.transform.localScale.y,
					                                                      troopRadius / viewComp.transform.localScale.z);
				}
			}
			
			if(GameFeatures.Instance.TechniqueTap_HighlightSelectedTroopTargets && BuildingOverlayPrefab != null)
			{
				if(buildingOverlays == null)
				{
					buildingOverlays = new List<GameObject>();
				}
				
				List<TileEntity> validTargets = GetValidTargetsForTroop(selectedTroop);
				
				// Overlays are pooled: the list grows to the target count, and extra overlays are
				// deactivated rather than destroyed. So 5 targets followed by 3 leaves 2 hidden.
				for(int i = 0; i < validTargets.Count || i < buildingOverlays.Count; i++)
				{
					GameObject overlay = null;
					if(i < buildingOverlays.Count)
					{
						overlay = buildingOverlays[i];
					}
					else
					{
						overlay = GameObject.Instantiate<GameObject>(BuildingOverlayPrefab);
						buildingOverlays.Add(overlay);
					}
					
					if(i < validTargets.Count)
					{
						overlay.SetActive(true);
						TileEntity target = validTargets[i];
						if(target != null)
							overlay.transform.position = target.ProjectedViewPosition;
					}
					else
					{
						overlay.SetActive(false);
					}
				}
			}
		}
	}
	
	private List<TileEntity> GetValidTargetsForTroop(TileEntity tileEntity)
	{
		List<TileEntity> targets = new List<TileEntity>();
		
		TileWorld world = tileEntity.World;

		TechniqueTemplate technique = EntityConfigUtils.GetTechnique(tileEntity.TemplateAsTroop);
		if(technique != null)
		{
			AbilityTemplate ability = technique.abilityToCast;

			// The range is squared so it compares directly with sqrMagnitude; a range of 3 gives
			// 9.
			float techniqueRange = technique.techniqueRange * technique.techniqueRange;
			
			if(ability != null)
			{
				bool hasPriorities = ability.preferences != null && ability.preferences.Length > 0;
				
				List<TileEntity> entities = world.Entities.Entities;
				
				for(int i = entities.Count - 1; i >= 0; --i)
				{
					TileEntity target = entities[i];
					
					// The first pass keeps only targets carrying a preferred tag. If none qualify,
					// the second pass repeats without the tag filter.
					if(hasPriorities && !target.HasAnyOptionalTag(ability.preferences))
						continue;

					// Entities with zero threat are skipped in both passes.
					if(target.Status.Threat == 0)
						continue;
					
					if(tileEntity.Abilities.CanCastToTarget(target, ability) == true)
					{
						float distance = (target.CenterPosition - tileEntity.CenterPosition).sqrMagnitude;
						if(distance < techniqueRange)
							targets.Add(target);
					}
				}
				
				if(targets.Count == 0)
				{
					for(int i = entities.Count - 1; i >= 0; --i)
					{
						TileEntity target = entities[i];
						
						if(target.Status.Threat == 0)
							continue;
						
						if(tileEntity.Abilities.CanCastToTarget(target, ability) == true)
						{
							float distance = (target.CenterPosition - tileEntity.CenterPosition).sqrMagnitude;

							if(distance < techniqueRange)
								targets.Add(target);
						}
					}
				}
			}
		}

		return targets;
	}
	
	private void RemoveOverlaysFromSelected()
	{
		if(troopOverlay != null)
		{
			Destroy(troopOverlay);
			troopOverlay = null;
		}

		if(troopRadiusOverlay != null)
		{
			Destroy(troopRadiusOverlay);
			troopRadiusOverlay = null;
		}

		// Reset so the next troop's radius is read again.
		troopRadius = -1;

		if(buildingOverlays != null)
		{
			foreach(GameObject gameObj in buildingOverlays)
			{
				Destroy(gameObj);
			}
			// Set to null so the next refresh starts a new pool.
			buildingOverlays = null;
		}

		viewComp = null;
	}
	
	public bool IsValidTargetAtMousePoint(TileWorld world)
	{
		if(GameFeatures.Instance.TechniqueTap_TapAnywhere)
			return true;
		
		Vector3 touchPosition = world.Inputs.GetDeployPositionFromView(WorldView.Current, Input.mousePosition, false);
		// The deploy position's y is moved into z and y is cleared, so the tap is compared on the
		// x/z plane with overlay positions whose y is zeroed.
		touchPosition.z = touchPosition.y;
		touchPosition.y = 0;
		
		float range = GameFeatures.Instance.TechniqueTap_TargetSelectRadius * GameFeatures.Instance.TechniqueTap_TargetSelectRadius;
		
		if(buildingOverlays != null)
		{
			foreach(GameObject gameObj in buildingOverlays)
			{
				Vector3 targetPos = gameObj.transform.position;
				targetPos.y = 0;
				
				float distance = (targetPos - touchPosition).sqrMagnitude;
				if(distance < range)
					return true;
			}
		}
		else
		{
			// Without overlays, targets are recomputed and their centres are reordered to (x, z,
			// y) before comparing with the tap.
			List<TileEntity> validTargets = GetValidTargetsForTroop(selectedTroop);
			for(int i = 0; i < validTargets.Count; i++)
			{
				Vector3 targetPos = validTargets[i].CenterPosition;
				Vector3 convertedPos = new Vector3(targetPos.x, targetPos.z, targetPos.y);
				float distance = (convertedPos - touchPosition).sqrMagnitude;
				if(distance < range)
					return true;
			}
		}
		
		return false;
	}
}
