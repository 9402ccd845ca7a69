/*
 * Tracks what the player is being pointed at: a comma-separated set of UI highlight keys, one
 * world overlay on a building or a position, and a registry of ActionHighlightUi components by
 * key. It listens to context evaluation and clears the keys and overlay when an evaluation yields
 * no highlight action, so a highlight lasts only while the context keeps producing it. A new key
 * clears the world overlay and raises ActiveHighlightChanged. Building and world highlights clear
 * the UI key first.
 */
using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using JsonFx.Json;
using UnityEngine;

public class HighlightsManager
{
	/// <summary>
	/// Filled from the last value given to SetUiActiveHighlightKey; for example, "shop,close"
	/// becomes two entries.
	/// </summary>
	private List<string> activeKeys = new List<string>();
	private string lastValue;
	private ActionHighlightOverlay worldOverlay;

	public HighlightsManager()
	{
		Session.Instance.Context.Evaluated += this.HandleEvaluated;
	}

	/// <summary>
	/// The empty default delegates let these events be raised when nothing has subscribed.
	/// </summary>
	public event Action ActiveHighlightChanged = delegate () { };
	public event Action<ActivateUiAction> ActivateUI = delegate { };

	private void HandleEvaluated(List<BaseAction> actions)
	{
		// A null action list counts as having no highlight and clears everything.
		var hadHighlight = actions != null && actions.Exists(a => a is HighlightUiAction || a is HighlightBuildingAction || a is HighlightWorldAction);
		if (!hadHighlight)
		{
			this.Clear();
		}
	}

	public List<string> ActiveKeys
	{
		get { return this.activeKeys; }
	}

	public void Clear()
	{
		this.SetUiActiveHighlightKey(null);
		this.ClearWorldOverlay();
	}

	public void UiAction(HighlightUiAction action)
	{
		if (action == null)
		{
			return;
		}
		this.SetUiActiveHighlightKey(action.key);
	}

	public void BuildingAction(HighlightBuildingAction action)
	{
		if (action == null)
		{
			return;
		}
		this.SetUiActiveHighlightKey(null);
		this.ClearWorldOverlay();
		// If the world view isn't ready, nothing is shown, but the UI key and the overlay have
		// already been cleared.
		if (WorldView.IsReady())
		{
			// The first matching entity is used. The camera pans to its center, and the overlay is
			// created with an offset of 1.5 times the building's physical radius on z, so a radius
			// of 2 gives 3.
			var building = WorldView.Current.World.Entities.Entities.Find(e => e.Matches(action.selector));
			if (building != null)
			{
				if (WorldView.Current != null && WorldView.Current.Camera != null)
				{
					WorldView.Current.Camera.SoftPanToPosition(building.CenterPosition.x, building.CenterPosition.y);
				}
				this.worldOverlay = ActionHighlightOverlay.CreateForWorld(building, new Vector3(0, 0, EntityTemplateCommonUtils.GetPhysicalRadius(building.Template) * 1.5f));
			}
			else
			{
				Logger.WarnCh("actions", "Could not find building for " + JsonWriter.Serialize(action));
			}
		}
	}

	public void HighlightWorld(HighlightWorldAction action)
	{
		if (action == null)
		{
			return;
		}
		this.SetUiActiveHighlightKey(null);
		this.ClearWorldOverlay();
		if (WorldView.IsReady())
		{
			this.worldOverlay = ActionHighlightOverlay.CreateForWorld(new Vector3(action.x, action.y));
		}
	}

	public void ActivateUiAction(ActivateUiAction action)
	{
		if (action != null)
		{
			if (ActivateUI != null)
			{
				ActivateUI(action);
			}
		}
	}

	private void ClearWorldOverlay()
	{
		// This is Unity object truthiness, so a destroyed overlay counts as absent and Hide is not
		// called on it.
		if (this.worldOverlay)
		{
			this.worldOverlay.Hide();
			this.worldOverlay = null;
		}
	}

	public bool MatchesKey(string value)
	{
		return this.activeKeys.Contains(value);
	}

	/// <summary>
	/// Passing the current value again does nothing, so the event isn't raised again and the
	/// overlay isn't cleared. Passing null empties the key list.
	/// </summary>
	public void SetUiActiveHighlightKey(string value)
	{
		if (this.lastValue != value)
		{
			this.lastValue = value;
			Logger.LogCh("actions", "Set highlight key:", value);

			activeKeys.Clear();
			if (value != null)
			{
				activeKeys.AddRange(StringUtils.SplitByComma(value));
			}

			this.ClearWorldOverlay();
			if (this.ActiveHighlightChanged != null)
			{
				this.ActiveHighlightChanged();
			}
		}
	}

	private readonly Dictionary<string, ActionHighlightUi> highlightUis = new Dictionary<string, ActionHighlightUi>();
	/// <summary>
	/// A new key registers. An existing entry is replaced only while it is alive and allows
	/// override, and otherwise the request is refused. A destroyed previous entry compares equal to
	/// null and so is treated as a new registration.
	/// </summary>
	public void RegisterHighlight(ActionHighlightUi actionHighlightUi)
	{
		if (!string.IsNullOrEmpty(actionHighlightUi.HighlightKey))
		{
			ActionHighlightUi previouslyActive = null;
			var key = actionHighlightUi.HighlightKey;

			this.highlightUis.TryGetValue(key, out previouslyActive);

			if (previouslyActive && previouslyActive.AllowOverride)
			{
				this.highlightUis[key] = actionHighlightUi;
				if (previouslyActive != null && previouslyActive != actionHighlightUi)
				{
					Logger.WarnCh("UI", "Overriding active highlight object key " + key, previouslyActive, actionHighlightUi);
				}
			}
			else if (previouslyActive == null)
			{
				// register new
				this.highlightUis[actionHighlightUi.HighlightKey] = actionHighlightUi;
			}
			else
			{
				Logger.WarnCh("UI", "Refusing to override still active highlight object", previouslyActive, actionHighlightUi);
			}
		}
	}

	/// <summary>
	/// The entry is removed only if the registry still points to this exact instance, so a
	/// component that was overridden can't remove its replacement.
	/// </summary>
	public void UnregisterHighlight(ActionHighlightUi actionHighlightUi)
	{
		if (!string.IsNullOrEmpty(actionHighlightUi.HighlightKey))
		{

			Logger.InfoCh("UI", "removing highlight " + actionHighlightUi.HighlightKey, actionHighlightUi);
			ActionHighlightUi previouslyActive = null;
			this.highlightUis.TryGetValue(actionHighlightUi.HighlightKey, out previouslyActive);
			if (previouslyActive == actionHighlightUi)
			{
				this.highlightUis.Remove(actionHighlightUi.HighlightKey);
			}
		}
	}

	/// <summary>
	/// An unknown name returns null. Entries that were destroyed, or whose key changed since they
	/// registered, are removed here and also return null.
	/// </summary>
	public ActionHighlightUi GetHighlightNamed(string name)
	{
		ActionHighlightUi obj;
		var found = this.highlightUis.TryGetValue(name, out obj);
		if (found)
		{
			if (!obj || obj.HighlightKey != name)
			{
				this.highlightUis.Remove(name);
				obj = null;
			}
		}
		return obj;
	}

	/// <summary>
	/// Adds the component when it is missing and then sets its key.
	/// </summary>
	public static void SetHighlightKeyForObject(GameObject gameObject, string key)
	{
		if (gameObject != null)
		{
			ActionHighlightUi expandHighlightUi = NGUITools.AddMissingComponent<ActionHighlightUi>(gameObject);
			expandHighlightUi.SetHighlightKey(key);
		}
	}

	/// <summary>
	/// Raises ActivateUI for the given id with show set to true.
	/// </summary>
	public void HighlightUIItemWithId(string id)
	{
		var activateUiAction = new ActivateUiAction()
		{
			uiKey = id,
			show = true
		};
		this.ActivateUiAction(activateUiAction);
	}
}
