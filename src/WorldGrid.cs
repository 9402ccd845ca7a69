/*
 * Draws two edit-mode overlays: full-map grid lines whose material color is tweened with HOTween,
 * and per-tile WorldGridSlot highlights pooled by position hash. Editor events only set
 * selectionInvalidated, except the edit-mode change, which also toggles the lines. Update repaints
 * at most once per frame: it fades all slots, then paints either the swap target or the invalid
 * items and selections. Slots fade themselves and are destroyed once faded, and OnSlotRemoved
 * drops them from both collections so GetSlot creates a fresh one next time.
 */
using System;
using UnityEngine;
using Holoville.HOTween;
using System.Collections.Generic;

/// <summary>
/// World grid, shows lines for selected game objects for where we can and cannot place buildings
/// 
/// We clear grid visuals whenever we are done showing/hiding (tween alpha to 0)
/// </summary>
public class WorldGrid : WorldDependent
{
	// This is the line grid that is showing when we dragging or moving buildings
	public GameObject GridLines;
	// And this is the tiles that highlight when we hover over a building that we are deploying or moving
	public WorldGridSlot GridSlotPrefab;

	WorldEditor Editor;
	/// <summary>
	/// Lets several editor events in one frame collapse into a single repaint in Update.
	/// </summary>
	bool selectionInvalidated = false;
	/// <summary>
	/// Keeps a repeated AddEvents call from subscribing twice, although Editor is still reassigned
	/// on every call.
	/// </summary>
	bool eventsAdded = false;

    public void Start ()
	{
		SetLinesVisible (false, 0);
		AddEvents ();
	}

    public void AddEvents ()
    {
		Editor = World.Editor;
		if (Editor != null && !eventsAdded) {
			eventsAdded = true;
			Editor.EditModeChanged += HandleEditModeChanged;
			Editor.SelectionsChanged += HandleChange;
			Editor.MovingTileChanged += HandleChange;
			Editor.MultiselectModeChanged += HandleMultiselectChange;
		}
    }

    void OnDestroy()
    {
        // Kills tweens targeting the material before this component goes away; GridMaterial
        // returns null when GridLines is missing.
        Material material = GridMaterial;
        if (material)
        {
            HOTween.Kill(material);
        }

		if (Editor != null) {
			Editor.EditModeChanged -= HandleEditModeChanged;
			Editor.SelectionsChanged -= HandleChange;
			Editor.MovingTileChanged -= HandleChange;
			Editor.MultiselectModeChanged -= HandleMultiselectChange;
		}
    }

	void HandleEditModeChanged (bool editMode)
	{
		SetLinesVisible (editMode, 1);
		selectionInvalidated = true;
	}

	void HandleChange ()
	{
		selectionInvalidated = true;
	}

	/// <summary>
	/// Entering multiselect clears all highlights, and UpdateSelectionHighlighting returns early in
	/// that mode, so they stay cleared.
	/// </summary>
	void HandleMultiselectChange (bool multiselect)
	{
		selectionInvalidated = true;
		if (multiselect) {
			FadeAllOut();
		}
	}

	void Update ()
	{
		if (selectionInvalidated) {
			UpdateSelectionHighlighting ();
		}
	}

	void UpdateSelectionHighlighting ()
	{
		selectionInvalidated = false;
		if (Editor.MultiSelectMode) {
			return;
		}
		// FadeAllOut only sets each slot's target alpha to 0. Slots painted again right after get
		// a new target through the color setter, so they are not destroyed.
		FadeAllOut ();
		
		if (!Editor.EditMode) {
			return;
		}
		
		PaintSelections ();
	}
	
	void FadeAllOut ()
	{
		foreach (WorldGridSlot slot in Slots.Values) {
			slot.Alpha = 0;
			slot.ShowAtBottom ();
		}
	}

	void PaintSelections ()
	{
		if (Editor == null) {
			return;
		}
		// When a swap target exists, only its footprint is tinted and the invalid-item and
		// selection painting is skipped.
		TileEntity spot = Editor.GetSpotSwappableEntity ();
		if (spot != null) {
			EntityPosition p = spot.Position;
			if (p != null) {
				TilePosition start = p.Tile;
				int endX = start.x + p.TileWidth - 1;
				int endY = start.y + p.TileHeight - 1;
				if (World != null && World.Tiles != null) {
					World.Tiles.ForEachTileContainerInArea (start.x, start.y, endX, endY, delegate(TileContainer container) {
						if (container != null) {
							// start is reused as a scratch position, set to each container's
							// coordinates before looking up its slot.
							start.x = container.X;
							start.y = container.Y;
							WorldGridSlot s = GetSlot (start);
							if (s != null) {
								s.color = new Color(1,1,0,0.5f);
							}
						}
						return true;
					});
				}
			}
		} else {
            // If any selection is a large wall, every placed multi-tile wall is tinted, plus extra
            // tiles for Top2 and Right2 connections. For a wall at (10,10), Top2 adds (9,10) and
            // (9,11); Right2 adds (10,12) and (11,12).
            bool hasLargeWalls = this.Editor.Selections.Exists(e => e.Entity.FindComponent<EntityLargeWall>() != null);
            if (hasLargeWalls)
            {
                WorldGridSlot slot;
                TilePosition p = new TilePosition();
                Color wallColor = new Color(1f, 0.5f, 0.1f, 0.25f);
                this.World.Entities.ForEachTargetableBuilding(delegate(EntityBuilding b)
                {
                    bool isWall = EntityConfigUtils.IsWall(b.Template) && b.TemplateAsBuilding.width > 1;
                    if (isWall && b.Entity.Position.UpdateTiles)
                    {
                        TilePosition start = b.Position.Tile;
                        for (int x = b.Position.TileWidth - 1; x >= 0; --x)
                        {
                            for (int y = b.Position.TileHeight - 1; y >= 0; --y)
                            {
                                p.x = x + start.x;
                                p.y = y + start.y;
                                slot = this.GetSlot(p);
                                if (slot != null)
                                {
                                    slot.color = wallColor;
                                }
                            }
                        }
                        var wall = b.Entity.FindComponent<EntityLargeWall>();
                        if (wall != null)
                        {
                            if (wall.GetWall(DualWallDirection.Top2) != null)
                            {
                                slot = this.GetSlot(new TilePosition(start.x - 1, start.y));
                                if (slot != null)
                                {
                                    slot.color = wallColor;
                                }
                                slot = this.GetSlot(new TilePosition(start.x - 1, start.y + 1));
                                if (slot != null)
                                {
                                    slot.color = wallColor;
                                }
                            }
                            if (wall.GetWall(DualWallDirection.Right2) != null)
                            {
                                slot = this.GetSlot(new TilePosition(start.x, start.y + 2));
                                if (slot != null)
                                {
                                    slot.color = wallColor;
                                }
                                slot = this.GetSlot(new TilePosition(start.x + 1, start.y + 2));
                                if (slot != null)
                                {
                                    slot.color = wallColor;
                                }
                            }
                        }
                    }
                    return true;
                });
            }
			// Each invalid item's footprint is painted red through AddGridsColor in invalid-only
			// mode; the manual fill over the same footprint runs only when that call reports no
			// tile touched.
			foreach (EntitySelectable invalidItem in Editor.InvalidItems) {
				if (invalidItem != null && !AddGridsColor (invalidItem, 0, true)) {
					TilePosition start = invalidItem.Position.Tile;
					TilePosition p = new TilePosition();
					for (int x = invalidItem.Position.TileWidth - 1; x >= 0; --x) {
						for (int y = invalidItem.Position.TileHeight - 1; y >= 0; --y) {
							p.x = x + start.x;
							p.y = y + start.y;
							WorldGridSlot s = GetSlot(p);
							if (s != null) {
								s.color = new Color (1, 0.1f, 0.1f, 0.5f);
							}
						}
					}
				}
			}
			if ( Editor != null && Editor.Selections != null && Editor.Selections != null ) {
				// Three passes paint every footprint before any ring, so the rings' slot.Alpha
				// checks see the footprints of all selections and do not cover them.
				Editor.Selections.ForEach (delegate(EntitySelectable selection) {
					AddGridsColor (selection, 0);
				});
				Editor.Selections.ForEach (delegate(EntitySelectable selection) {
					AddGridsColor (selection, 1);
				});
				Editor.Selections.ForEach (delegate(EntitySelectable selection) {
					AddGridsColor (selection, 2);
				});
			}
		}
	}

	/// <summary>
	/// Bound 0 paints the footprint; bounds 1 and 2 paint rings one and two tiles out, with the
	/// interior skipped. For a 3×3 item at (5,5) with bound 1, the loop covers x and y from 4 to 8
	/// and paints only the 16 border cells. Returns whether any tile was handled.
	/// </summary>
	public bool AddGridsColor (EntitySelectable selection, int bound, bool invalidOnly = false)
	{
		EntityPosition position = selection.Position;
		TilePosition tilePosition = position.Tile;
		Color baseDeployColor;
		Color invalidColor = new Color (1, 0.1f, 0.1f, invalidOnly ? 0.5f : 0.8f);
		if (bound <= 0) {
			baseDeployColor = new Color (0.2f, 1, 0.2f, 0.5f);
		} else {
			baseDeployColor = new Color (1, 1, 1, bound == 1 ? 0.30f : 0.12f);
		}
		int startTotalX = tilePosition.x - bound;
		int startTotalY = tilePosition.y - bound;
		int endTotalX = tilePosition.x + position.TileWidth + bound - 1;
		int endTotalY = tilePosition.y + position.TileHeight + bound - 1;

		TilePosition p = tilePosition;
		bool someUpdated = false;
		TileMap tilemap = World.Tiles;
		TileContainer tileContainer;
		for (int x = startTotalX; x <= endTotalX; ++x) {
			for (int y = startTotalY; y <= endTotalY; ++y) {
				if (bound > 0 && x != startTotalX && x != endTotalX && y != startTotalY && y != endTotalY) {
					// Only highlight the boundaries around deployable buildings
					continue;
				}
				tileContainer = tilemap.GetBounded(x, y);
				// A tile outside the map is painted invalid when it is part of the footprint and
				// skipped when it is part of a ring.
				if (tileContainer == null && bound != 0) {
					// (cannot put buildings there) so ignore it
				} else {
					someUpdated = true;
					p.x = x;
					p.y = y;
					WorldGridSlot slot = GetSlot (p);
					if (tileContainer == null) {
						slot.color = invalidColor;
						slot.ShowAtBottom ();
					} else if (tileContainer.HasPlacedBuilding && !Editor.Selections.Contains (tileContainer.GetContainedBuilding().Selectable)) {
						if (bound == 0) {
							slot.color = invalidColor;
							slot.ShowAtTop ();
						} else {
							if (slot.Alpha <= 0) {
								slot.color = new Color (0.10f, 0.1f, 0.1f, bound == 1 ? 0.4f : 0.2f);
							}
						}
					} else {
						bool alsoInvalid = false;
						if (bound == 0) {
							// Marks footprint tiles that another invalid item also covers, so the
							// overlap gets its own color.
							alsoInvalid = Editor.InvalidItems.Find (e => e.Position != position && e.Position.IsTileWithinBounds (x, y)) != null;
						}
						if (alsoInvalid && slot.Alpha <= 0) {
							slot.color = new Color(0.8f, 1f, 0.2f, 0.5f);
							slot.ShowAtTop(); 
						// don't show the margin if there is already an indicator
						} else if (bound <= 0 || slot.Alpha < baseDeployColor.a ) { 

							if (!invalidOnly) {
								slot.color = baseDeployColor;
								slot.ShowAtBottom ();
							}
						}
					}
				}
			}
		}
		return someUpdated;
	}

	/// <summary>
	/// Scales the lines to the map size and sets the texture tiling to one cell per tile. A
	/// duration of zero or less applies the color at once; otherwise the color is tweened, and
	/// hiding deactivates the lines once the tween completes.
	/// </summary>
	void SetLinesVisible (bool active, float seconds)
	{
		if (GridLines) {
			Color toColor = active ? Color.white : new Color (1, 1, 1, 0);
			if (World != null && World.Setup != null) {
				GridLines.transform.localScale = new Vector3 (World.Setup.Width, World.Setup.Height, 1);
				GridLines.transform.localPosition = new Vector3 (World.Setup.Width / 2, -0.1f, World.Setup.Height / 2);
				GridLines.SetActive(true); // it was inactive by default
				if (GridMaterial != null) {
					GridMaterial.mainTextureScale = new Vector2 (World.Setup.Width, World.Setup.Height);
				}
			}
			// Kills any running color tween first, so a show and a hide in quick succession do not
			// fight over the color.
			HOTween.Kill (GridMaterial);
			if (seconds <= 0) {
				GridMaterial.color = toColor;
				if (!active) {
					GridLines.SetActive (false);
				}
			} else {
				TweenParms tween = new TweenParms ();
				tween.NewProp ("color", toColor);
				tween.Ease (EaseType.EaseOutCirc);
				if (!active) {
					tween.OnComplete (delegate(TweenEvent p_callbackData) {
						if (GridLines) {
							GridLines.SetActive (false);
						}
					});
				}
				HOTween.To (GridMaterial, seconds, tween);
			}
		}
	}

	Material GridMaterial {
		get {
			// Renderer.material returns this renderer's own material instance rather than the
			// shared asset.
			return GridLines ? GridLines.GetComponent<Renderer>().material : null;
		}
	}

	/// <summary>
	/// Paints a w×h rectangle, hides every other slot, then repaints the selections on top; pos
	/// (2,3), w 2, h 1 paints (2,3) and (3,3).
	/// </summary>
	public void SetGridColor (TilePosition pos, int w, int h, Color color)
	{
		int endX = pos.x + w;
		int endY = pos.y + h;
		TilePosition p = pos;
		List<int> usedHashes = new List<int>();
		for (int x = pos.x; x < endX; ++x) {
			for (int y = pos.y; y < endY; ++y) {
				p.x = x;
				p.y = y;
				usedHashes.Add (p.GetHashCode());
				GetSlot (p).color = color;
			}
		}
		RemoveNotInList (usedHashes);
		PaintSelections ();
	}

	#region Pooled Grids 

	Dictionary<int, WorldGridSlot> Slots = new Dictionary<int, WorldGridSlot>();
	List<int> SlotsUsed = new List<int>();

	/// <summary>
	/// Creates a slot from the prefab on first use of a tile, places it under this transform and
	/// hooks its Removed callback for cleanup.
	/// </summary>
	WorldGridSlot GetSlot (TilePosition pos, bool canCreate = true)
	{
		int hash = pos.GetHashCode();
		WorldGridSlot slot;
		if (Slots.ContainsKey(hash)) {
			slot = Slots[hash];
		} else {
			Slots[hash] = slot = (ResourceLoader.Instantiate (GridSlotPrefab.gameObject) as GameObject).GetComponent<WorldGridSlot> ();
			SlotsUsed.Add (hash);
			slot.Position (transform, pos);
			slot.Removed = OnSlotRemoved;
		}
		return slot;
	}

	public void ClearGrid ()
	{
		RemoveNotInList (new List<int>());
	}
	
	/// <summary>
	/// Hide only sets the target alpha to 0; the slot destroys itself once faded and then removes
	/// itself from both collections through OnSlotRemoved.
	/// </summary>
	void RemoveNotInList (List<int> newList)
	{
		int hash;
		for (int i = SlotsUsed.Count - 1; i >= 0; --i) {
			hash = SlotsUsed[i];
			if (!newList.Contains (hash)) {
				Slots[hash].Hide ();
			}
		}
	}

	void OnSlotRemoved (WorldGridSlot slot)
	{
		int hash = slot.Hash;
		Slots.Remove (hash);
		SlotsUsed.Remove (hash);
	}

	#endregion
}
