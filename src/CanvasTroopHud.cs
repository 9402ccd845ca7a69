/*
 * Handles tapping troops on the home canvas. While nothing is selected, LateUpdate turns a short
 * single-finger tap that misses the UI into a selection of a troop under it, and while a troop is
 * selected it refreshes the header widgets from that troop's template each frame.
 * SetSelectedEntity is where every selection change ends up: it starts a camera following the
 * entity and asks the owning CanvasHud to recompute its mode view and close its context menu.
 * CanvasHud must call Init to set that back-reference and register with the world editor. Next and
 * Prev cycle through eligible troops in list order, wrapping round.
 */
using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using UnityEngine;


public class CanvasTroopHud : MonoBehaviour {
	public TileWorld World { get { return TileWorld.Primary; } }

	/// <summary>
	/// Groups the serialized header widgets that SetUpContent fills for the selected troop.
	/// </summary>
	[Serializable]
	struct HeaderContent {
		public UILabel nameLabel;
		
		public TroopSelectorGridItem troopSelector;

		[SymbolInternal]
		public TroopStarComponent troopStarComponent;

		public BarSymbol barSymbol;
		public UILabel currentLevel;
		public UILabel nextLevel;
		public UILabel powerAmount;

		[SymbolInternal]
		public UISprite troopClassIcon;
	}
	
	[SerializeField] HeaderContent headerContent;


	/// <summary>
	/// Null until Init runs.
	/// </summary>
	CanvasHud canvasHud;
	/// <summary>
	/// Tap tracking: set on press, cleared by dragging or multi-touch, checked on release.
	/// </summary>
	bool clickSuccess;
	Vector3 mouseDownPosition;
	private TileEntity selectedEntity;
	/// <summary>
	/// Follow camera returned when a selection starts.
	/// </summary>
	private SpecialCamera activeCamera;

	private void Start () {
	}

	private void LateUpdate() {
		// All tap handling and header updates pause while the HUD's context menu is open.
		if (canvasHud != null && canvasHud.ContextIsOpen ()) {
			return;
		}

		// A troop removed from the world drops the selection.
		if (selectedEntity != null && selectedEntity.IsRemoved) {
			SetSelectedEntity(null);
		}

		if (selectedEntity == null) {
			if (Input.GetMouseButtonDown (0) && !SARootUI.IsTouchHittingUI(false)) {
				clickSuccess = true;
				mouseDownPosition = Input.mousePosition;
			}
			if (Input.GetMouseButton (0)) {
				// Example: a drag of 25 px from the press point, or a second finger, cancels the
				// tap; 15 px still counts.
				if (Vector3.Distance (mouseDownPosition, Input.mousePosition) > 20 || Input.touchCount > 1) {
					clickSuccess = false;
				}
			}
			if (Input.GetMouseButtonUp (0) && clickSuccess && Input.touchCount <= 1) {
				if (!RootUI.IsTouchBlockedByUI (false)) {
					TileEntity troopEntity = GetTroopAtMousePoint ();
					// Troops with a DroneNav cannot be selected by tapping.
					if(troopEntity != null && troopEntity.FindComponent<DroneNav>() == null){
						ClearSelection ();
						SetSelectedEntity (troopEntity);
					}
				}
			}

			if (selectedEntity == null && canvasHud != null) {
				// make sure troop ui is hidden
				canvasHud.EnsureTroopUiIsHidden ();
			}
		} else if (activeCamera == null || !activeCamera.IsRunning()) {
			activeCamera = null;
			// make sure troop ui is hidden
			canvasHud.EnsureTroopUiIsHidden ();
		}

		if (selectedEntity != null && selectedEntity.TemplateAsTroop != null) {
			SetUpContent (selectedEntity.TemplateAsTroop);
		}
	}
	private void SetSelectedEntity(TileEntity entity) {
		selectedEntity = entity;
		
		if (WorldView.Current != null) {
			IsoCamera Camera = WorldView.Current.Camera;
			if (Camera != null) {
				activeCamera = Camera.StartFollowingEntityForCanvasZoom(selectedEntity);
			}
		}

		if (canvasHud != null) {
			// The mode view is updated before the context menu is closed.
			canvasHud.UpdateUIModeView ();
			canvasHud.CloseContext ();
		}
	}

	public void ClearSelection(){
		SetSelectedEntity(null);
	}

	private TileEntity GetTroopAtMousePoint () {
		// Picks the first troop in list order within the radius, not the nearest; sqrMagnitude <
		// 1.5, e.g. an offset of (1, 0, 0.5) gives 1.25 and hits, while (1, 0, 1) gives 2 and
		// misses.
		Vector3 mousePosInGroundCoordinates = WorldView.Current.GetGroundPointFromScreen (Input.mousePosition, 1f);

		foreach (var ent in World.Entities.Entities) {
			// Shuttle-bound troops are skipped.
			if (ent.TemplateAsTroop != null && ent.ShuttleTemplate == null) {
				if ((mousePosInGroundCoordinates - ent.CenterPosition).sqrMagnitude < 1.5f) {
					return ent;
				}
			}
		}

		return null;
	}

	public void Init (CanvasHud canvas) {
		canvasHud = canvas;
		if (canvas != null && canvas.World != null && canvas.World.Editor != null) {
			canvas.World.Editor.SetTroopSelectHandler (this);
		}
	}
	
	public bool IsTroopSelected () {
		// A removed entity counts as not selected even before LateUpdate clears it.
		return selectedEntity != null && !selectedEntity.IsRemoved;
	}

	public void CancelTroopSelected () {
		ClearSelection ();
	}


	void SetUpContent (TroopTemplate template) {
		bool iconLoaded = template != null && TroopUtils.GetTroopClass (template) != null && TroopUtils.GetTroopClass (template).icon != null;
		GameObjectUtils.SetActiveIfExists (headerContent.troopClassIcon, 
		                                   iconLoaded);
		if (iconLoaded) {
			ResourceLoader.Instance.LoadInto (headerContent.troopClassIcon, TroopUtils.GetTroopClass (template).icon);
		}

		if (headerContent.troopSelector != null) {
			headerContent.troopSelector.Setup (template, null, new TroopSelectorGridItemParameters());
			// Naming by 1000000 minus power, padded to seven digits, makes names sort as text in
			// descending power order; power 2500 gives "0997500".
			headerContent.troopSelector.gameObject.name = (1000000 - TroopUtils.GetTroopPower (template)).ToString ("0000000");
		}

		if (headerContent.nameLabel != null) {
			headerContent.nameLabel.text = Lang.Tran (EntityTemplateCommonUtils.GetName (template));
		}

		if (headerContent.powerAmount != null) {
			headerContent.powerAmount.text = TroopUtils.GetTroopPower (template).ToString ();
		}

		// Levels of 0 or below are shown one higher, so 0 shows as 1 while 3 stays 3.
		int currentLevel = (template.level <= 0) ? template.level + 1 : template.level;
		headerContent.currentLevel.text = currentLevel.ToString ();

		if (TroopUtils.GetNextLevel (template) != null) {
			UserProfile		prof = Session.Instance.Profile;
			PlayerTroops	pt = prof.Troops;
			var self = pt.GetTroopLevelByUpgradePathId (template.troopUpgradePath_id);
			// The next level is offset by the current template's level, matching the rule above.
			int nextLevel = (template.level <= 0) ? TroopUtils.GetNextLevel (template).level + 1 : TroopUtils.GetNextLevel (template).level;
			headerContent.nextLevel.text = nextLevel.ToString ();
			
			int xp = TroopUtils.GetEffectiveXp (self);
			int xpRequired = TroopUtils.GetNextLevel (template).xpRequired;
			// Clamping to 1 avoids dividing by zero; e.g. 150 xp of 600 required gives 0.25.
			xpRequired = Math.Max (xpRequired, 1);
			float progress = (float)xp / xpRequired;
			headerContent.barSymbol.SetValue (progress);
		} else {
			// max level
			headerContent.nextLevel.text = string.Empty;
			headerContent.barSymbol.SetValue (0);
		}

		if (headerContent.troopStarComponent != null) {
			headerContent.troopStarComponent.SetTroop (template);
		}
	}

	public void NextClicked () { 
		// The forward pass only accepts troops with a CanvasTroopNav that hasn't vanished into a
		// shuttle; the wrap pass takes the first troop without that check. With no current
		// selection, the wrap pass picks the first troop.
		bool selectedFlagged = false; //found our guy and are now grabbing the next one
		if (World != null && World.Entities != null) {
			List<TileEntity> entities = World.Entities.Entities;
			if(entities != null) {
				for(int i = 0; i < entities.Count; ++i) {
					if(selectedFlagged) {
						if(entities[i].TemplateAsTroop != null && entities[i].ShuttleTemplate == null && entities[i].FindComponent<DroneNav>() == null) {
							var nav = entities[i].FindComponent<CanvasTroopNav>();	                
							if (nav != null && !nav.IsDisappearedForShuttle()) {
								SetSelectedEntity(entities[i]);
			                    return;
							}
						}
					} else if(entities[i] == selectedEntity) {
						selectedFlagged = true;
					}
				}
				//broke out early, didn't find the next guy, so back to the start
				for(int i = 0; i < entities.Count; ++i) {
					if(entities[i].TemplateAsTroop != null && entities[i].ShuttleTemplate == null && entities[i].FindComponent<DroneNav>() == null) {
						SetSelectedEntity(entities[i]);
	                    return;
					}
				}
			}
		}
	}

	/// <summary>
	/// Mirrors NextClicked, walking the entity list from the end backwards.
	/// </summary>
	public void PrevClicked () {
		bool selectedFlagged = false; //found our guy and are now grabbing the next one
		if (World != null && World.Entities != null) {
			List<TileEntity> entities = World.Entities.Entities;
			if(entities != null) {
				for(int i = entities.Count-1; i >= 0; --i) {
					if(selectedFlagged) {
						if(entities[i].TemplateAsTroop != null && entities[i].ShuttleTemplate == null && entities[i].FindComponent<DroneNav>() == null) {
							var nav = entities[i].FindComponent<CanvasTroopNav>();	                
							if (nav != null && !nav.IsDisappearedForShuttle()) {
								SetSelectedEntity(entities[i]);
			                    return;
							}
						}
					} else if(entities[i] == selectedEntity) {
						selectedFlagged = true;
					}
				}
				//broke out early, didn't find the next guy, so back to the start
				for(int i = entities.Count-1; i >= 0; --i) {
					if(entities[i].TemplateAsTroop != null && entities[i].ShuttleTemplate == null && entities[i].FindComponent<DroneNav>() == null) {
						SetSelectedEntity(entities[i]);
	                    return;
					}
				}
			}
		}
	}
}
