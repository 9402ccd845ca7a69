/*
 * Shows a context menu for the one selected tile entity while the world editor is not in edit
 * mode. Editor events only set a dirty flag, and Update turns it into an Open or Close call on the
 * next frame. Opening saves the camera view if the menu was closed, pans to the entity, fades the
 * panel in and builds a sub-context from the entity's info prefab, either inside subContextHolder
 * or, for removable obstacles, as a world overlay that follows the entity. Closing fades the panel
 * out, may pan back to the saved view and destroys overlays, and the fade-out callback hides the
 * container and spotlight.
 */
using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using comms;
using UnityEngine;

public class CanvasContextMenu : WorldDependent
{
	private const float Canvas_ContextZoomTime = 1.5f;
	public event Action<bool> OpenStateChanged;

	public UILabel ItemNameLabel;
	public UILabel ItemLevelLabel;

	public UILabel MoveHelpLabel;
	public UIWidget Container;

	public ButtonSymbol BuildMoreButton;
	public ButtonSymbol MoveButton;

	TileEntity _CurrentEntity;
	private WorldEditor editor;
	/// <summary>
	/// Starts true so the first Update reads the selection once.
	/// </summary>
	private bool selectionInvalidated = true;

	public SpotLightUI SpotLightPrefab;
	SpotLightUI spotlight;
	/// <summary>
	/// Captured only when opening from the closed state and restored by DoCloseInternal when it
	/// pans back.
	/// </summary>
	private Vector3 PreCameraPosition;
	private float PreCameraFov;

	public bool Opened { get; private set; }
	UIPanel panel;
	EventDelegate OnFadedOutDelegate;

	public UIWidget subContextHolder;
	GameObject currentSubContextPrefab;
	CanvasContextBase currentSubContext;

	/// <summary>
	/// The setter moves the WorkStarted/WorkFinished handlers from the old building to the new one,
	/// so only the shown building triggers redraws; assigning null, as OnDestroy does, just
	/// unsubscribes.
	/// </summary>
	TileEntity CurrentEntity
	{
		get
		{
			return _CurrentEntity;
		}
		set
		{
			if (_CurrentEntity != null && _CurrentEntity.Building != null)
			{
				_CurrentEntity.Building.WorkStarted -= HandleBuildingWorkChanged;
				_CurrentEntity.Building.WorkFinished -= HandleBuildingWorkChanged;
			}

			_CurrentEntity = value;

			if (_CurrentEntity != null && _CurrentEntity.Building != null)
			{
				_CurrentEntity.Building.WorkStarted += HandleBuildingWorkChanged;
				_CurrentEntity.Building.WorkFinished += HandleBuildingWorkChanged;
			}
		}
	}

	/// <summary>
	/// Sub-contexts created on the overlay path; CloseOverlays destroys them and empties the list.
	/// </summary>
	List<CanvasContextBase> Overlays = new List<CanvasContextBase>();

	public void Start()
	{
		if (World == null) return;

		editor = World.Editor;
		if (editor != null)
		{
			editor.SelectionsChanged += HandleSelectionsChanged;
			editor.EditModeChanged += HandleEditModeChanged;

			GameObjectUtils.SetActiveIfExists(Container, false);
			panel = GetComponent<UIPanel>();
			// One delegate serves both fades: fade-in removes it and fade-out sets it, so the
			// container and spotlight are hidden only after a close fade finishes.
			OnFadedOutDelegate = new EventDelegate(delegate() 
			{
				GameObjectUtils.SetActiveIfExists(Container, false);
				HideSpotLight();
			});
		}
		else
		{
			enabled = false;
		}
	}
	
	public void OnDestroy()
	{
		if (editor != null)
		{
			editor.SelectionsChanged -= HandleSelectionsChanged;
			editor.EditModeChanged -= HandleEditModeChanged;
		}

		CurrentEntity = null;
	}

	void HandleEditModeChanged(bool editmode)
	{
		if (editmode)
		{
			// Clearing the flag drops any pending selection change so the menu is not reopened,
			// and the zero-second close skips the pan back to the saved view.
			selectionInvalidated = false;
			CloseInstantly();

			if (WorldView.Current)
			{
				WorldView.Current.Camera.KillTweenAnimations();
			}
		}
	}

	void HandleSelectionsChanged()
	{
		// Changes during edit mode are ignored; the flag is only consumed in Update, so several
		// changes in one frame cause a single refresh.
		if (!editor.EditMode)
		{
			selectionInvalidated = true;
		}
	}

	#region MonoBehaviour
	
	public void Update()
	{
		if(selectionInvalidated)
		{
			selectionInvalidated = false;
			UpdateSelectionMenu();
		}

		if(Opened && panel != null && panel.alpha < 1f)
		{
			// force a few loads in this case because we need to let the selection ui animate
			ResourceLoader.Instance.BlockSlowLoads(2);
		}
	}

	#endregion

	void UpdateButtons()
	{
		if(BuildMoreButton)
		{
			BuildMoreButton.gameObject.SetActive(editor.CanBuildMore());
		}

		// The move button and its help label are shown together, and only for a movable entity.
		var showMoveButton = CurrentEntity != null && CurrentEntity.Selectable.Movable;
		GameObjectUtils.SetActiveIfExists(MoveButton, showMoveButton);
		GameObjectUtils.SetActiveIfExists(MoveHelpLabel, showMoveButton);
	}

	public void OnMoveClicked()
	{
		editor.StartEditMode(CurrentEntity);
	}

	public void OnBackClicked()
	{
		// The sub-context gets the first chance to handle back; the menu closes only if there is
		// none or it declines.
		if(!currentSubContext || !currentSubContext.TryGoBack())
		{
			Close();
		}
	}

	void UpdateSelectionMenu()
	{
		// Yields an entity only outside edit mode with exactly one selection; two selections, or a
		// removed entity, count as none and close the menu if it showed something.
		TileEntity newEntity = editor == null || editor.EditMode || editor.Selections.Count != 1 ? null : editor.Selections[0].Entity;
		if(newEntity != null && newEntity.IsRemoved)
		{
			newEntity = null;
		}

		if(CurrentEntity != newEntity)
		{
			if(newEntity == null)
			{
				Sound.PostEvent ("building_deselect");
				Close();
			}
			else
			{
				Open(newEntity);
			}
		}
	}

	void SetPreCameraPositions()
	{
		if(WorldView.Current)
		{
			var cam = WorldView.Current.Camera;
			PreCameraPosition = cam.GetCameraCenterInGround();
			PreCameraFov = cam.CameraHeight;
		}
	}

	public void Open(TileEntity entity)
	{
		CurrentEntity = entity;
		Vector3 position = entity.ViewPosition;

		ShowSpotLight(position);

		if(WorldView.Current)
		{
			// Switching between entities while open keeps the first saved view, so closing returns
			// to where the camera was before any menu opened.
			if(!Opened)
			{
				SetPreCameraPositions();
			}

			float time = Canvas_ContextZoomTime;
			if(time > 0f)
			{
				var cam = WorldView.Current.Camera;

				var parms = new Holoville.HOTween.TweenParms();
				parms.Ease(cam.CameraTweenEaseType);
				if(!Opened)
				{
					parms.Delay(0.01f); // a little delay to let the menu animate open
				}

				// When already open, the running pan is killed so the new pan replaces it instead
				// of competing with it.
				var overridePositioning = Opened;
				if(overridePositioning)
				{
					cam.KillTweenAnimations();
				}

				cam.SoftPanToPositionWithScreenOffset(new Vector2(position.x, position.z), new Vector2(100f, 0), time, parms);
			}
		}

		// A removable obstacle closes the panel without panning and shows only the overlay; any
		// other entity destroys old overlays and fades the panel in if it was closed.
		var canAddAsOverlay = CanAddAsOverlay();
		if(canAddAsOverlay)
		{
			DoCloseInternal(0.25f, false);
		}
		else
		{	
			CloseOverlays();
			if(!Opened)
			{
				Opened = true;

				GameObjectUtils.SetActiveIfExists(Container, true);
				if(panel != null)
				{
					panel.alpha = 0;
		
					var icon = TweenAlpha.Begin(panel.gameObject, 0.5f, 1f);
					icon.RemoveOnFinished(OnFadedOutDelegate);
					icon.method = UITweener.Method.EaseOut;
				}

				if(OpenStateChanged != null)
				{
					OpenStateChanged(true);
				}
			}
		}

		DrawSelection(canAddAsOverlay);
		UpdateButtons();
	}

	/// <summary>
	/// Unlike CloseInstantly, this clears the editor selection and fades over 0.25 seconds.
	/// </summary>
	public void Close()
	{
		editor.ClearSelection();
		DoClose(0.25f);
	}

	public void CloseInstantly()
	{
		DoClose(0f);
	}

	void DoClose(float seconds)
	{
		CurrentEntity = null;
		// CurrentEntity is already null here, so CanAddAsOverlay returns false and pan is always
		// true on this path.
		DoCloseInternal(seconds, false == CanAddAsOverlay());

		CloseOverlays();
	}

	void DoCloseInternal(float seconds, bool pan)
	{
		// A no-op when already closed, so repeated closes fire OpenStateChanged(false) only once.
		if(Opened)
		{
			Opened = false;

			if(WorldView.Current)
			{
				if(pan)
				{
					// zoom back out
					var cam = WorldView.Current.Camera;
					// CloseInstantly passes zero seconds, which leaves the camera where it is.
					if(seconds > 0f)
					{
						var time = Canvas_ContextZoomTime;
						// Restores the saved view; a zero duration skips the pan-back.
						if(time > 0f)
						{
							cam.SoftPanToPosition(PreCameraPosition.x, PreCameraPosition.z, time, null);
							cam.AnimateCameraHeight(PreCameraFov, Canvas_ContextZoomTime, null);
						}
					}
				}
			}

			if(panel != null)
			{
				// With zero seconds the panel fades at once and OnFadedOutDelegate hides the
				// container and spotlight.
				var icon = TweenAlpha.Begin(panel.gameObject, seconds, 0f);
				icon.SetOnFinished(OnFadedOutDelegate);
				icon.method = UITweener.Method.EaseOut;
			}

			if(OpenStateChanged != null)
			{
				OpenStateChanged(false);
			}
		}
	}

	void CloseOverlays()
	{
		foreach(var ctx in Overlays)
		{
			if(ctx != null && ctx.gameObject != null)
			{
				UnityEngine.Object.Destroy(ctx.gameObject);
			}
		}

		Overlays.Clear();
	}

	private void HandleBuildingWorkChanged(com.torvinex.wolf.config.BuildingTemplate building)
	{
		HandleDetailsUpdated();
	}

	private void HandleDetailsUpdated()
	{
		// Building work start or finish redraws the menu, unless the entity has been removed
		// meanwhile.
		if (CurrentEntity != null && !CurrentEntity.IsRemoved)
		{
			DrawSelection(CanAddAsOverlay());
		}
	}

	/// <summary>
	/// Reuses the current sub-context when the info prefab loads to the same object and just
	/// repopulates it; otherwise it clears subContextHolder and builds a new one, either as a child
	/// there or as a tracked overlay added to Overlays.
	/// </summary>
	void DrawSelection(bool addAsOverlay)
	{
		if(CurrentEntity == null)
		{
			return;
		}

		com.torvinex.wolf.config.BuildingTemplate item = CurrentEntity.TemplateAsBuilding;
		
		if(ItemNameLabel != null)
		{
			ItemNameLabel.text = EntityConfigUtils.GetName(item);
		}
		if(ItemLevelLabel != null)
		{
			ItemLevelLabel.text = EntityConfigUtils.GetLevelString(item.level);
		}
		
		var info = EntityConfigUtils.FindInfoTemplate(item);
		if(info != null && info.infoPrefab != null)
		{
			var prefab = ResourceLoader.Instance.Load(info.infoPrefab) as GameObject;
			if(prefab == currentSubContextPrefab && currentSubContext != null)
			{
				currentSubContext.Populate(CurrentEntity);
				if(addAsOverlay)
				{
					currentSubContext.Track(CurrentEntity);
				}
			}
			else
			{
				GameObjectUtils.DestroyChildren(subContextHolder);
				currentSubContextPrefab = prefab;

				if(!addAsOverlay)
				{
					if(prefab)
					{
						var contextObj = NGUITools.AddChild(subContextHolder.gameObject, prefab);
						currentSubContext = contextObj.GetComponent<CanvasContextBase>();
						if(currentSubContext)
						{
							currentSubContext.Ended += HandleSubContextEnded;
							currentSubContext.Populate(CurrentEntity);
						}
					}
					else
					{
						GameObjectUtils.DestroyChildren(subContextHolder);
					}
				}
				else
				{
					if(prefab != null)
					{
						currentSubContext = WorldView.Current.AddOverlayUiPrefab<CanvasContextBase>(prefab);
						if(currentSubContext != null)
						{
							currentSubContext.Track(CurrentEntity);
							currentSubContext.Ended += HandleSubContextEnded;
							currentSubContext.Populate(CurrentEntity);

							Overlays.Add(currentSubContext);
						}
					}
				}
			}
		}
		else
		{
			// Entities with no info prefab get no sub-context.
			ClearSubContext();
		}
	}

	void ClearSubContext()
	{
		GameObjectUtils.DestroyChildren(subContextHolder);
		currentSubContextPrefab = null;
		if(currentSubContext)
		{
			currentSubContext.Ended -= HandleSubContextEnded;
			UnityEngine.Object.Destroy(currentSubContext.gameObject);
		}
		currentSubContext = null;
	}

	void HandleSubContextEnded ()
	{
		// The Unity null check skips the cleanup when the handler fires after this component was
		// destroyed.
		if(this)
		{
			ClearSubContext();
			CloseInstantly();
			editor.ClearSelection();
		}
	}

	public void BuildMoreClicked()
	{
		editor.BuildMore();
	}

	void ShowSpotLight(Vector3 worldPos)
	{
		if(spotlight == null)
		{
			if(SpotLightPrefab != null)
			{
				// Created on the first call and only reactivated afterwards.
				spotlight = NGUITools.AddChild(gameObject, SpotLightPrefab.gameObject).GetComponent<SpotLightUI>();
			}
		}
		else
		{
			spotlight.gameObject.SetActive(true);
		}
		if(spotlight)
		{
			// destroy box collider on light, we do not want direct UI response
			BoxCollider box = spotlight.GetComponent<BoxCollider>();
			if(box != null)
			{
				UnityEngine.Object.Destroy(box);
			}

			spotlight.Track(worldPos);
		}
	}

	void HideSpotLight()
	{
		if(spotlight)
		{
			spotlight.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// True only for a current entity whose building is a removable obstacle.
	/// </summary>
	private bool CanAddAsOverlay()
	{
		if(CurrentEntity != null 
			&& CurrentEntity.Building != null
			&& CurrentEntity.Building.IsRemovableObstacle())
		{
			return true;
		}

		return false;
	}

	public bool IsSubContextOpen()
	{
		// A sub-context that exists but is inactive in the hierarchy counts as closed.
		return currentSubContext != null && currentSubContext.gameObject.activeInHierarchy;
	}
}
