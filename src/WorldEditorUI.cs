using UnityEngine;
using System;
using System.Collections;
using com.torvinex.wolf.config;

/// <summary>
/// Turns touch and mouse input into WorldEditor selection, moving and multi-select, and keeps the
/// edit buttons in step with editor state.
/// </summary>
public class WorldEditorUI : WorldDependent {

	public bool Selectable = true;
	private WorldEditor editor;

	private bool cameraWasDragging = false;

	public ButtonSymbol MultiSelectButton;
	public ButtonSymbol CommitButton;
	public ButtonSymbol BuildMoreButton;
	public ButtonSymbol RotateLeftButton;
	public ButtonSymbol RotateRightButton;
	public ButtonSymbol BatchUpgradeButton;
	public ButtonSymbol InfoButton;

	public TouchTimerRing TouchRingPrefab;
	private TouchTimerRing TouchRing;

	private Vector3 mouseDownPosition = Vector3.zero;
	private float timeSinceMouseDown = 0.0f;
	private float TouchToEditModeDelay = 0.5f;
	public event Action EditModeChanged;

	private TileEntity mouseDownSelection;

	private const string SWITCH_CANT_SELECT_OBSTACLES = "cant-select-obstacles";

	private bool hadFailedCommit;
	private bool queueShowBuildingInfoDelayed;
	
	public void Start() {
		// Disabled without a current WorldView, so Update never runs with editor unset.
		if (!WorldView.Current) {
			enabled = false;
			return;
		}

		editor = World.Editor;

		editor.EditModeChanged += HandleEditModeChanged;
		editor.SelectionsChanged += HandleSelectionsChanged;

		// The camera calls IsCameraDraggable before dragging, which lets building moves and
		// multi-select block camera drags.
		WorldView.Current.Camera.IsDraggableHandle = IsCameraDraggable;

		if (TouchRingPrefab) {
			TouchRing = NGUITools.AddChild(gameObject, TouchRingPrefab.gameObject).GetComponent<TouchTimerRing>();		
		}
	}

	private void OnDestroy() {
		if (editor != null) {
			editor.EditModeChanged -= HandleEditModeChanged;
			editor.SelectionsChanged -= HandleSelectionsChanged;
		}
	}

	private void HandleSelectionsChanged() {
		// The info toast is deferred to LateUpdate, so several selection changes in one frame show
		// it once, with the final selection.
		queueShowBuildingInfoDelayed = true;
		UpdateBuildMore();
		UpdateRotateButtons();
		UpdateBatchUpgradeButton();
	}

	public void MultiSelectClicked() {
		StartCoroutine(MultiSelectModeDelayedTask());
	}

	private IEnumerator MultiSelectModeDelayedTask() {
		// Waiting one frame keeps the release that clicked this button from reaching Update's
		// mouse-up branch, which would end multi-select at once.
		yield return null;
		AlertToast.AddToRootUI(Lang.Tran("multiselect-tooltip", "Touch and drag across an area to select multiple buildings."), 3.0f);
		editor.MultiSelectMode = true;
		View.Camera.StopDragging();
	}

	public void ToggleInfoVisibleClicked() {
		editor.ToggleShowEditModeInfo();
		UpdateInfoButton();
	}

	private void UpdateInfoButton() {
		if (InfoButton != null) {
			InfoButton.Sprite.spriteName = editor.ShowEditModeInfo ? "Icon_ViewOn" : "Icon_ViewOff";
			// Updating InternalNormalSprite keeps the new icon when the button returns to its
			// normal state.
			InfoButton.InternalNormalSprite = InfoButton.Sprite.spriteName;
		}
	}

	public void BatchUpgradeClicked() {
		editor.PerformBatchUpgrade();
	}

	public void CommitEditClicked() {
		FinishEditMode();
	}

	public void CancelEditClicked() {
		// More than two changes asks before reverting; zero to two revert at once.
		if (editor.GetNumberOfChanges() > 2) {
			BasicDialog.DialogData dd = new BasicDialog.DialogData("title-headline-1");
			dd.Title = Lang.Tran("EditModeRevertConfirm-title", "Edit Mode");
			dd.Headline = Lang.Tran("EditModeRevertConfirm-headline", "Revert your changes?");
			dd.Body = Lang.Tran("EditModeRevertConfirm");
			dd.Buttons = new System.Collections.Generic.Dictionary<string, Action>();
			dd.Buttons.Add(Lang.Tran("button-cancel"), null);
			dd.Buttons.Add(Lang.Tran("button-revert"), CancelEditMode);
			BasicDialog.Show(dd);
		} else {
			CancelEditMode();
		}
	}

	private void Update() {
		if (MultiSelectButton) {
			MultiSelectButton.gameObject.SetActive((editor.PlacingEntity == null));
		}

		bool wasTouchDown = Input.GetMouseButtonDown(0);

		if (wasTouchDown && CanSelect()) {

			// IsCameraDraggable also calls Update, so it can run twice in a frame. wasMouseDown
			// keeps one press from being handled twice.
			if (wasMouseDown || RootUI.IsTouchBlockedByUI(false)) {
				return;
			}

			wasMouseDown = true;
			timeSinceMouseDown = 0f;
			justSelected = false;

			mouseDownPosition = Input.mousePosition;
			// "flexSelect" = also search to the right and bottom of the touched tile for a building.
			// This allows for a touch area twice as large as a building before the "building detected"
			// timer check starts.
			mouseDownSelection = GetBuildingAtScreenPoint(Input.mousePosition, true);

			if (editor.Moving) {
				editor.StopMoving();
			}

			if (editor.MultiSelectMode) {
				View.Camera.StopDragging();
			} else if (editor.EditMode && (mouseDownSelection != null)) {

				CancelAutoResolveConfirm();

				// We're touching a building already in selection.
				if (editor.IsSelected(mouseDownSelection)) {
					// Pressing an already selected building starts moving it. Pressing an
					// unselected one in edit mode only changes the selection on release.
					editor.StartMoving(GetGroundPositionOfMouse());
				}		
			} else if (mouseDownSelection != null) {
				// Check if we are pressing an interactable footer. In that case we should not grab selection and move 
				bool pressedInteractableFooter = false;

				foreach (EntityComponent component in mouseDownSelection.Components) {
					EntityInteractable interactableFooter = component as EntityInteractable;
					if (interactableFooter != null && interactableFooter.PressedOnCanvasView()) {
						pressedInteractableFooter = true;
						break;
					}
				}
				
				if (pressedInteractableFooter || (editor.EditMode && (mouseDownSelection != null) && !mouseDownSelection.Selectable.Movable)) {
					// When pressing interactable footer or when in edit mode on an item that can not be selected
					// We do not want to have a selection and more over we don't want to start timers for selection
					mouseDownSelection = null;
				} else if (TouchRing && mouseDownSelection != null && mouseDownSelection.Selectable.Movable) {
					// We start this timer right away, but the rest of the logic will hinge on whether we 
					// touch and hold for a moment or not.
					TouchRing.StartFilling(mouseDownSelection.ViewPosition, TouchToEditModeDelay);
				}
			}
		} else if (Input.GetMouseButton(0)) {
			timeSinceMouseDown += Time.deltaTime;

			if (editor.EditMode) {
				if (editor.MultiSelectMode) {
					UpdateMultiSelect();
				} else if (editor.Moving) {
					// Only single-finger input moves buildings, so a pinch does not drag them.
					if (Input.touchCount <= 1) {
						editor.UpdateMoving(GetGroundPositionOfMouse());
					}
				}
			} else if (mouseDownSelection != null && Vector3.Distance(mouseDownPosition, Input.mousePosition) < 20.0f && Input.touchCount <= 1) {

				// If held down long enough, select the item being held(assumes editMode)
				if (timeSinceMouseDown >= TouchToEditModeDelay && mouseDownSelection.Selectable.Movable) {
					if (TouchRing) {
						TouchRing.FinishedFilling();
					}

					// Holding a movable building for TouchToEditModeDelay (0.5 s) without drifting
					// 20 px enters edit mode, selects it and starts moving it in one step. From
					// the next frame the EditMode branch carries the drag.
					editor.StartEditMode();
					editor.Select(mouseDownSelection);
					editor.StartMoving(GetGroundPositionOfMouse());
					SendSelectSound(mouseDownSelection);
				}
			} else {
				// Un-register the mouse down selection if it's considered a drag.
				if (TouchRing) {
					TouchRing.CancelFilling();
				}
			    // Drifting 20 px or more, or adding a finger, counts as a camera drag. The press
			    // target is dropped so the release selects nothing.
			    timeSinceMouseDown = 0.0f;
				mouseDownSelection = null;
			}
		}

		if (Input.GetMouseButtonUp(0)) {
			wasMouseDown = false;
			if (TouchRing) {
				TouchRing.CancelFilling();
			}

			if (editor.MultiSelectMode) {
				EndMultiSelectMode();
			} else if (editor.Moving) {
				if (editor.IsMovingValid()) {
					Sound.PostEvent("building_moved");
				}

				// Detect if mouse down building was actually moved. If it was,
				// we do not want to also select it after changing position.
				bool wasBuildingMoved = (mouseDownSelection != null && mouseDownSelection.Selectable.Moved);

				editor.StopMoving();

				if (mouseDownSelection != null && !wasBuildingMoved && !justSelected && timeSinceMouseDown < TouchToEditModeDelay && !mouseDownSelection.Selectable.Moved) {
					// Check if previous occupant could be moved to world's update position
					// and if it could we do not want to also select it after changing position.
					if (editor.Reselect(mouseDownSelection)) {
						// Do nothing
					}
				}
			} else if (mouseDownSelection != null) {
				
				// Release allows 30 px of drift, against 20 px for hold and drag. Shift adds to
				// the selection; tapping a selected building deselects it.
				if(Input.touchCount <= 1 && CanTouch() && Vector3.Distance(mouseDownPosition, Input.mousePosition) < 30){
					if (Input.GetKey(KeyCode.RightShift) || Input.GetKey(KeyCode.LeftShift)) {
						editor.AddSelection(mouseDownSelection);
						SendSelectSound(mouseDownSelection);
					} else {
						if (!mouseDownSelection.Selectable.Selected) {
							editor.Select(mouseDownSelection);
							SendSelectSound(mouseDownSelection);
						} else {
							editor.RemoveSelection(mouseDownSelection);

						}
					}
				}
			} else if (Vector3.Distance(mouseDownPosition, Input.mousePosition) < 20 && CanTouch()) {
				// A tap on empty ground clears the selection unless a popup is blocking touch.
				editor.ClearSelection();
			}

			// Cleared on every release, so the next press starts fresh.
			mouseDownSelection = null;
		}

		// Make the escape key call the cancel callback
		if(Input.GetKeyUp(KeyCode.Escape)){
			// Escape goes through the same revert confirmation as the cancel button.
			CancelEditClicked();
		}
	}

	/// <summary>
	/// Determines whether this instance is allowed to select an item
	/// </summary>
	/// <returns><c>true</c> if this instance can select otherwise, <c>false</c>.</returns>
	private bool CanSelect() {
		if (!Selectable) return false;

		// Do not allow selection when selection is blocked
		if (editor != null && editor.IsSelectionBlocked()) {
			return false;
		}

		return true;
	}

	private bool CanTouch() {
		bool anyPopupIsOpen = RootUI.IsTouchBlockedByUI(false);
		return !anyPopupIsOpen;
	}

	/// <summary>
	/// Gets the sound key from the given entity
	/// </summary>
	private void SendSelectSound(TileEntity entity) {
		Sound.PostPrefixed(EntityTemplateCommonUtils.GetSoundKey(entity.Template), "_select");
	}

	private void EndMultiSelectMode() {
		editor.MultiSelectMode = false;
		WorldView.Current.Grid.ClearGrid();
	}

	private void UpdateMultiSelect() {

		System.Collections.Generic.List< TileEntity > selectedBuildings = new System.Collections.Generic.List< TileEntity >();

		// Ground points carry the second tile coordinate in y, as GetTileContainer reads it.
		Vector3 a = WorldView.Current.GetGroundPointFromScreen(mouseDownPosition, 0f);
		Vector3 b = WorldView.Current.GetGroundPointFromScreen(Input.mousePosition, 0f);

		// Floor and ceil widen the rectangle to whole tiles covering both corners. x from 2.3 to
		// 5.6 gives minX 2 and maxX 6, so the loop visits columns 2 to 5.
		int minX = Mathf.FloorToInt(Mathf.Min(a.x, b.x));
		int maxX = Mathf.CeilToInt(Mathf.Max(a.x, b.x));
		int minZ = Mathf.FloorToInt(Mathf.Min(a.y, b.y));
		int maxZ = Mathf.CeilToInt(Mathf.Max(a.y, b.y));
		
		var color = new Color(1f, 1f, 1f, 0.3f);

		WorldView.Current.Grid.SetGridColor(new TilePosition(minX, minZ), (maxX - minX), (maxZ - minZ), color);

		for (int x = minX; x < maxX; x++) {
			for (int z = minZ; z < maxZ; z++) {
				TileEntity e = GetBuildingAtTile(new Vector3(x, z));

				// A multi-tile building is hit on several tiles, so Contains keeps it listed once.
				// The list replaces the selection every frame rather than adding to it.
				if (e != null && e.Selectable.Movable && !selectedBuildings.Contains(e)) {
					selectedBuildings.Add(e);
				}
			}
		}

		editor.SetSelections(selectedBuildings);
	}

	public void BuildMoreClicked() {
		editor.BuildMore(false);
	}

	public void RotateLeftClicked() {
		editor.RotateLeft();
	}

	public void RotateRightClicked() {
		editor.RotateRight();
	}

	private void UpdateBuildMore() {
		if (BuildMoreButton) {
			BuildMoreButton.gameObject.SetActive(editor.CanBuildMore());
		}
	}

	private void UpdateRotateButtons() {
		bool canRotate = editor.CanRotate();

		if (RotateLeftButton) {
			RotateLeftButton.gameObject.SetActive(canRotate);
		}

		if (RotateRightButton) {
			RotateRightButton.gameObject.SetActive(canRotate);
		}
	}

	private void UpdateBatchUpgradeButton() {
		bool canBatchUpgrade = editor.CanBatchUpgrade();

		if (BatchUpgradeButton) {
			BatchUpgradeButton.gameObject.SetActive(canBatchUpgrade);
		}
	}

	public bool EditMode {
		get { return editor != null && editor.EditMode; }
	}

	private void HandleEditModeChanged(bool editMode) {
		UpdateInfoButton();

		if (editMode) {
			View.Camera.StopDragging();
			AnnounceEditModeChange();
		}

		HandleSelectionsChanged();
	}

	public void CancelEditMode() {
		hadFailedCommit = false;
		if (editor != null) {
			editor.CancelEditMode();
		}
		AnnounceEditModeChange();
	}

	private void FinishEditMode() {
		// No invalid items: commit. First attempt with invalid items: pan to and blink them, and
		// turn the commit button into the auto-resolve question. Pressing again auto-resolves and
		// commits.
		if (editor.InvalidItems.Count == 0) {
			CancelAutoResolveConfirm();
			editor.CommitEditMode();
		} else if (hadFailedCommit) {
			CancelAutoResolveConfirm();
			if (editor.AutoResolveAndCommit()) {
				AnnounceEditModeChange();
			}
		} else {
			hadFailedCommit = true;
			{
				// Pan to the first one.
				var firstInvalid = editor.InvalidItems[0].Entity;
				WorldView.Current.Camera.SoftPanToPosition(firstInvalid.CenterPosition.x, firstInvalid.CenterPosition.y);
			}
			foreach (var c in editor.InvalidItems) {
				var view = WorldView.Current.FindView(c.Entity);
				if (view) {
					view.ModelGameObject.SendMessage("Blink");
				}
			}
			UpdateCommitButton();
		}

		AnnounceEditModeChange();
	}

	private void CancelAutoResolveConfirm() {
		if (hadFailedCommit) {
			hadFailedCommit = false;
			UpdateCommitButton();
		}
	}

	private void UpdateCommitButton() {
		if (CommitButton) {
			CommitButton.SetText(hadFailedCommit ? Lang.Tran("auto-resolve-question") : Lang.Tran("button-ok"));
		}
	}

	private void AnnounceEditModeChange() {
		if (EditModeChanged != null) {
			EditModeChanged();
		}
	}

	public WorldEditor GetWorldEditor() {
		return editor;
	}

	public TileEntity AddNewEntity(EntityTemplate addingTemplate, int ownerIndex) {
		TileEntity entity = null;

		Vector3 centerTilePos = View.GetGroundPointFromScreenCenter();
		TilePosition addPos = TileWorldUtils.FindFreeSpaceToFit(World, centerTilePos, addingTemplate);

		// A negative coordinate from FindFreeSpaceToFit means no space was found; null is returned
		// and nothing is added.
		if (addPos.x >= 0 && addPos.y >= 0) {
			EntityOwner owner = World.Owners.GetOwner(ownerIndex);
			entity = World.Factory.Add(addingTemplate, owner, World.Factory.GenerateId(), addPos.x, addPos.y, 0.0f);
		}

		return entity;
	}

	private Vector3 GetGroundPositionOfMouse() {
		return WorldView.Current.GetGroundPointFromScreen(Input.mousePosition, 0f);
	}

	private TileEntity GetBuildingAtScreenPoint(Vector3 screenPoint, bool flexSelect = false) {
		Vector3 tilePos = WorldView.Current.GetGroundPointFromScreen(screenPoint, 0f);
		return GetBuildingAtTile(tilePos, flexSelect);
	}

	private TileEntity GetBuildingAtTile(Vector3 point, bool flexSelect = false) {
		// Check invalid items first
		// Check exact fit before allowing a flexible fit.
		foreach (EntitySelectable invalidEntitySelectable in editor.InvalidItems) {
			// Invalid items are matched by their own bounds and win over whatever the tile grid
			// holds at that point.
			if (invalidEntitySelectable.Position.IsTileWithinBounds((int)Mathf.Floor(point.x), (int)Mathf.Floor(point.y))) {
				return invalidEntitySelectable.Entity;
			}
			
			// If no exact fit found, check for a flexible fit.
			if (invalidEntitySelectable.Position.IsTileWithinBounds((int)Mathf.Floor(point.x + 1), (int)Mathf.Floor(point.y - 0.5f))) {
				return invalidEntitySelectable.Entity;
			}
			
			if (invalidEntitySelectable.Position.IsTileWithinBounds((int)Mathf.Floor(point.x + 0.5f), (int)Mathf.Floor(point.y - 1))) {
				return invalidEntitySelectable.Entity;
			}
		}

		TileEntity candidate = null;

		// Now check normal tile container
		TileContainer container = GetTileContainer(point);
		if (container != null) {
			TileEntity building = container.GetContainedBuilding();

			// Check for flexible fit - assume we are clicking on a top corner.
			// In this fit, we look at the tile to the right and the one below,
			// since that's where the rest of the building lives.
			if (building == null && flexSelect) {
				// The flexible fit shifts one tile right and one tile down in y.
				point.x += 1.0f;
				point.y -= 1.0f;
				container = GetTileContainer(point);
				if (container != null) {
					building = container.GetContainedBuilding();
				}
			}

			if (building != null) {
				bool canSelect = true;

				// Some users should not be allowed to select obstacles.
				if (building.TemplateAsBuilding != null) {
					if (building.TemplateAsBuilding.type == BuildingType.Obstacle && Session.HasProfile && Session.Instance.Profile.Info.HasSwitch(SWITCH_CANT_SELECT_OBSTACLES)) {
						canSelect = false;
					}

					// Shuttles can be selected only outside edit mode.
					if (building.TemplateAsBuilding.type == BuildingType.Shuttle && editor.EditMode) {
						canSelect = false;
					}
				}

				if (canSelect) {
					candidate = building;
				}
			}
		}

		// An entity placed on a parent resolves to the parent, so touching it selects and moves
		// the parent.
		if (candidate != null && candidate.Building.PlacementParent != null) {
			candidate = candidate.Building.PlacementParent.Entity;
		}

		return candidate;
	}

	/// <summary>
	/// Gets a tile container, or null if the position is out of bounds
	/// </summary>
	private TileContainer GetTileContainer(Vector3 point) {
		return World.Tiles.Get(Mathf.FloorToInt(point.x), Mathf.FloorToInt(point.y));
	}

	public bool IsCameraDraggable() {
		// Runs Update first, so this frame's press, for example StartMoving, applies before the
		// camera decides. The this check covers a handle still held after the component is
		// destroyed.
		if (this && gameObject.activeInHierarchy) {
			Update();
		}

		return (!editor.Moving && !editor.MultiSelectMode && !RootUI.IsTouchBlockedByUI(false));
	}

	private void ShowBuildingInfoDelayed() {
		// The toast appears only in edit mode, outside multi-select, for exactly one selection.
		if (editor.EditMode && !editor.MultiSelectMode && editor.Selections.Count == 1) {
			EntitySelectable first = editor.Selections[0];
			if (first != null) {
				if (first.TemplateAsBuilding != null) {
					string msgId = "building-name-level";
					string msg;
					msg = Lang.Tran(msgId, new System.Collections.Generic.Dictionary<string, string>() {
						{ "BuildingName", Lang.Tran(first.TemplateAsBuilding.buildingUpgradePath.name) },
						{ "LevelNumber", first.TemplateAsBuilding.level.ToString() }
					}, "[BuildingName] Level [LevelNumber]");
					AlertToast.AddToRootUI(msg, 3f);
				}
			}
		}
	}

	private void LateUpdate() {
		if (queueShowBuildingInfoDelayed) {
			queueShowBuildingInfoDelayed = false;
			ShowBuildingInfoDelayed();
		}
	}

	// Code for timer when holding past 0.5 seconds
	bool wasMouseDown = false;

	bool justSelected = false;
}
