/*
 * Keeps a scrolling list virtualized, so only cells whose bounds overlap an enlarged copy of the
 * panel clip region exist as GameObjects. LateUpdate calls UpdateCells every frame to release
 * cells that left that region and to generate neighbours that entered it. The live range is
 * tracked by BeginningIndex (one before the first cell) and EndIndex (one past the last cell),
 * with BeginningPosition and EndPosition as the matching layout edges. Cells come from an
 * index-based populate delegate, and released cells go back to per-prefab pools for reuse. The
 * populator classes adapt flat or sectioned item lists to that delegate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/SAPooledUITable")]
public class SAPooledUITable : SAUIGridBase {
	/// <summary>
	/// Receives the table and the cell index (already flipped when Inverted) and returns the cell
	/// to place, or null to leave that index empty.
	/// </summary>
	public delegate GameObject SATablePopulateCellHandle(SAPooledUITable table, int cellIndex);
	private SATablePopulateCellHandle CellPopulator;

	/// <summary>
	/// Upper index limit for generation; AddCell raises it and the scalable populator resets it to
	/// the item count before each update.
	/// </summary>
	public int NumberOfCells; //total cells
	public bool Inverted;
	/// <summary>
	/// When positive, this is added to the clip width and height to size the generation region;
	/// otherwise the margin is max(200, half the clip size).
	/// </summary>
	[NonSerialized] public float CustomPopulateRegionBounding;
	public bool KeepInvisible;
	/// <summary>
	/// Makes both generation loops in UpdateCells run until they reach the index limits, so every
	/// cell is created whatever the region.
	/// </summary>
	public bool GenerateAllCellsFromStart;
	/// <summary>
	/// True while ScrollToIndex's spring runs; UpdateCells skips trimming until StartedScrolling or
	/// FinishedScrolling clears it.
	/// </summary>
	protected bool tweening;

	public bool CentreIfFits; //uses the expensive calculatebounds

	protected override void Awake() {
		base.Awake();
	}

	// Based on UIGrid.InitGrid(), but without using the transform, since this is based on templates
	public override void InitGrid() {
		// Without a ScrollView, the table's own children are captured before base initialization
		// and then appended through AddCell, each one raising NumberOfCells by one.
		List<Transform> existing = null;
		if (!ScrollView) { //if this is the core SAUIGrid, use the core child templates
			Transform tm = transform;
			existing = new List<Transform>();
			for (int i = 0, imax = tm.childCount; i < imax; ++i) {
				existing.Add(tm.GetChild(i));
			}
		}

		base.InitGrid();

		if (existing != null) {
			foreach (Transform gameObject in existing) {
				AddCell(gameObject.gameObject);
			}
		}
	}

    /// <summary>
    /// Set by the item-list adapters; UpdateCells calls its PreUpdateCells before each pass so it
    /// can resync NumberOfCells.
    /// </summary>
    private SATablePopulatorInterface autoPopulator;

    /// <summary>
    /// Returns the populator so callers can later insert items through it and keep the visible
    /// indexes aligned.
    /// </summary>
    public SATableScalablePopulator<T> Populate<T>(SATablePopulateCellHandle<T> handler, IList<T> items) {
        SATableScalablePopulator<T> populator = new SATableScalablePopulator<T>(this, items, handler);
        autoPopulator = populator;
        autoPopulator.Init();
        return populator;
    }

    public void PopulateSections<T>(List<List<T>> items, SATablePopulateSectionHandle sectionHandler, SATablePopulateSectionRowHandle<T> cellHandler) {
        SATableSectionsPopulator<T> populator = new SATableSectionsPopulator<T>(this, items, sectionHandler, cellHandler);
        autoPopulator = populator;
        autoPopulator.Init();
    }

	/// <summary>
	/// The prefab is chosen per item, and a null prefab leaves that index empty; the cell count is
	/// fixed at contents.Count when this is called.
	/// </summary>
	public void Populate<ComponentType, FillType>(Func<FillType, ComponentType> getChildPrefab, IList<FillType> contents, Action<ComponentType, FillType> action) where ComponentType : Component {
		Populate(
			(table, index) => {
				if (index >= 0 && index < contents.Count) {
					ComponentType child = getChildPrefab(contents[index]);
					if (child != null) {
						ComponentType newChild = GetPooledInstance<ComponentType>(child.gameObject);
						action(newChild, contents[index]);
						return newChild.gameObject;
					}
				}
				return null;
			}, contents.Count
		);
	}

	public void Populate<ComponentType, FillType>(ComponentType childPrefab, IList<FillType> contents, Action<ComponentType, FillType> action) where ComponentType : Component {
		Populate(
			(table, index) => {
				if (index >= 0 && index < contents.Count) {
					ComponentType child = GetPooledInstance<ComponentType>(childPrefab.gameObject);
					action(child, contents[index]);
					return child.gameObject;
				}
				return null;
			}, contents.Count
		);
	}

    /// <summary>
    /// Routes through the scalable populator, so NumberOfCells follows contents.Count on every
    /// update; each cell fills itself via its Populate(item).
    /// </summary>
    public void Populate<ComponentType, FillType>(ComponentType childPrefab, IList<FillType> contents) where ComponentType : Component, SATablePopulatable<FillType> {
        GameObject prefab = childPrefab.gameObject;
        Populate(
            (table, item, index) => {
                if (index >= 0 && index < contents.Count) {
                    ComponentType child = GetPooledInstance<ComponentType>(prefab);
                    child.Populate(item);
                    return child.gameObject;
                }
                return null;
            }, contents
        );
    }

	/// <summary>
	/// Resets the whole table: it stores the delegate and count, returns every visible cell to the
	/// pools and scrolls to the start, and the next UpdateCells rebuilds from index 0. It
	/// dereferences ScrollView, so that must be assigned first.
	/// </summary>
	public void Populate(SATablePopulateCellHandle handler, int initialCount = 0) {
		CellPopulator = handler;
		NumberOfCells = initialCount;

		InitGrid();
		RemoveAll();
		ScrollToBeginning(0f);

		ScrollView.disableDragIfFits = false;
	}

	/// <summary>
	/// Holds inactive instances waiting for reuse, keyed by the prefab they were cloned from;
	/// cellToPoolPrefab maps each handed-out instance back to that key.
	/// </summary>
	private readonly Dictionary<GameObject, List<GameObject>> PoolMap = new Dictionary<GameObject, List<GameObject>>();
	private readonly Dictionary<GameObject, GameObject> cellToPoolPrefab = new Dictionary<GameObject, GameObject>();

    public T GetPooledInstance<T>(T component) where T : Component {
        return GetPooledInstance(component.gameObject).GetComponent<T>();
    }

    public T GetPooledInstance<T>(GameObject prefab) where T : Component {
        return GetPooledInstance(prefab).GetComponent<T>();
    }

    private GameObject _blankPrefab;
    /// <summary>
    /// Lazily creates one empty object under the table to act as a prefab, so spacer cells can be
    /// pooled like any other cell.
    /// </summary>
    public GameObject GetBlankCell() {
        if(_blankPrefab == null) {
            _blankPrefab = new GameObject();
            _blankPrefab.transform.parent = transform;
        }
        return GetPooledInstance(_blankPrefab);
    }

    public void AddCell(GameObject go) {
        NumberOfCells += 1;
        PlaceAtEnd(go);
        // Cleared so a later GetPooledInstance call outside PopulateCell doesn't trigger the
        // repeat-call warning.
        lastPoolGo = null;
    }

	/// <summary>
	/// PopulateCell clears this before and after each delegate call, so a non-null value here means
	/// the delegate already took one instance.
	/// </summary>
	GameObject lastPoolGo; //what was given with GetPooledInstance, used as a warning system
	
	// pooling this thing.
	public GameObject GetPooledInstance(GameObject prefab) {
		if (lastPoolGo != null) {
			Debug.LogWarning("SAPooledUITable.GetPooledInstance: Calling this method more than once within the same PopulateCell call will lead to memory leak.");
		}

		List<GameObject> pool = GetPool(prefab);
		
		GameObject result;
		// Reuses the oldest pooled copy first; otherwise a new clone is made under the ScrollView
		// object.
		if (pool.Count > 0) {
			result = pool[0];
			pool.RemoveAt(0);
		} else {
            result = NGUITools.AddChild(ScrollView.gameObject, prefab);
		}

		// Recording the prefab is what lets ReleasePooledInstance pool this object instead of
		// destroying it.
		cellToPoolPrefab[result] = prefab;
		result.SetActive(true);
		lastPoolGo = result;
		return result;
	}

	private List<GameObject> GetPool(GameObject prefab) {
		List<GameObject> pool;
		if (PoolMap.ContainsKey(prefab)) {
			pool = PoolMap[prefab];
		} else {
			PoolMap[prefab] = pool = new List<GameObject>();
		}
		return pool;
	}

	private void ReleasePooledInstance(GameObject go) {
		// Cached bounds are dropped so a reused instance is measured again for its next content.
		if (!CellSizeFromWidget) {
			cellToBounds.Remove(go.transform);
		}

		VisibleCells.Remove(go);

		// Objects not created through GetPooledInstance, such as template children added in
		// InitGrid, have no prefab entry and are destroyed.
		if (CanPool && cellToPoolPrefab.ContainsKey(go)) {
			GameObject prefab = cellToPoolPrefab[go];
			go.SetActive(false);
			GetPool(prefab).Add(go);
		} else {
			Destroy(go);
		}

		TriggerVisibleCellsChanged();
    }

    public bool CanPool = true;
	
	protected void LateUpdate() {
        if (!ScrollView) return;

        UpdateCells(false);
	}

	public override void RemoveAll() {
		BeginningIndex = -1;
		EndIndex = 0;
		BeginningPosition = Vector3.zero;
		EndPosition = Vector3.zero;

		// Walks backwards because each release removes the cell from VisibleCells.
		for (int i = VisibleCells.Count - 1; i >= 0; i--) {
			GameObject child = VisibleCells[i];
			ReleasePooledInstance(child);
		}
		VisibleCells.Clear();

		TriggerVisibleCellsChanged();
	}

	public void Refresh(bool forcedRedraw = true) {
		UpdateCells(forcedRedraw);
	}

	public void ResetToBeginning() {
		RemoveAll();
		// With no cells left, UpdateCells places index 0 first and grows outward from there.
		UpdateCells(false);
	}

	private readonly Dictionary<Transform, Bounds> cellToBounds = new Dictionary<Transform, Bounds>();

	protected override Bounds GetBounds(Transform t) {
        Bounds b;
		if (CellSizeFromWidget) {
            b = base.GetBounds(t);
		} else if (!cellToBounds.TryGetValue(t, out b)) {
			b = base.GetBounds(t);
			cellToBounds[t] = b;
        }
		return b;
    }

	public readonly List<GameObject> VisibleCells = new List<GameObject>();

	private Action chk;
	public event Action VisibleCellsChanged {
		add {
			// Subscription changes lock on the table; the event is raised from pooling and
			// placement whenever VisibleCells changes.
			lock (this) {
				chk += value;
			}
		}
		remove {
			lock (this) {
				chk -= value;
			}
		}
	}

	/// <summary>
	/// Runs in order: resync the count, build the generation region, seed the first cell if empty,
	/// trim from the end, trim from the start, fill forward, fill backward, then update drag
	/// limits. With removeAll set, every cell is released from the end.
	/// </summary>
	private void UpdateCells(bool removeAll) {
        if (autoPopulator != null) autoPopulator.PreUpdateCells();

		Vector4 originalClip = GridPanel.finalClipRegion;

		// the bounds used for generation offset the bounds to the neighbouring pages (which is 100%/max of actual bounds)
		Vector4 customClip = originalClip;
		if(CustomPopulateRegionBounding > 0) {
			customClip.z += CustomPopulateRegionBounding;
			customClip.w += CustomPopulateRegionBounding;
		} else {
			customClip.z += Mathf.Max(200f, customClip.z * 0.5f);
			customClip.w += Mathf.Max(200f, customClip.w * 0.5f);
		}
		Vector4 genRegion = new Vector4(customClip.x - customClip.z * 0.5f, customClip.y - customClip.w * 0.5f, customClip.z, customClip.w);

		if (VisibleCells.Count == 0) {
			RemoveAll();
			if (NumberOfCells > 0) {
				GameObject firstGo = PopulateCell(EndIndex);
				PlaceAtEnd(firstGo);
			}
		}

		if (VisibleCells.Count > 0) { 
			if (!KeepInvisible && !tweening && !ScrollView.isDragging) {
                // Releases trailing cells until one is found inside the region, keeping at least
                // one cell so positions stay anchored. Vertical layouts grow downward, so the end
                // edge moves back up.
                for (var i = VisibleCells.Count - 1; i >= 0; i--) {
                    GameObject go = VisibleCells[i];

                    Bounds b = GetBounds(go.transform);
                    b.center += go.transform.localPosition;
                    if (removeAll || EndIndex > NumberOfCells || !IsInRegion(b, genRegion)) {
                        EndIndex -= 1;

                        if (Horizontal) {
                            EndPosition.x -= b.size.x + Padding;
                        } else {
                            EndPosition.y += b.size.y + Padding;
                        }

                        ReleasePooledInstance(go);

                        if (!removeAll && VisibleCells.Count == 1) {
                            break;
                        }
                    } else {
						break;
					}
				}

				for (var i = 0; i < VisibleCells.Count; i++) {
					GameObject go = VisibleCells[i];

					Bounds b = GetBounds(go.transform);
					b.center += go.transform.localPosition;
					if (!IsInRegion(b, genRegion)) {
						BeginningIndex += 1;

                        if (Horizontal) {
                            BeginningPosition.x += b.size.x + Padding;
                        } else {
                            BeginningPosition.y -= b.size.y + Padding;
						}

                        ReleasePooledInstance(go);

                        if (VisibleCells.Count == 1) {
                            break;
                        }
                        // Each release shifts the list, so i is held at 0 to check the new first
                        // cell.
                        i--;
                        continue;
                    } else {
						break;
					}
				}
			}

			// Because && binds tighter than ||, GenerateAllCellsFromStart keeps the loop going in
			// either orientation, so the EndIndex check is the only exit in that case.
			while ((Horizontal && EndPosition.x < genRegion.x + genRegion.z) || (!Horizontal && EndPosition.y > genRegion.y || GenerateAllCellsFromStart)) {
				if (EndIndex >= NumberOfCells) {
					break;
				}

				GenerateNextCell();
			}

			while ((Horizontal && BeginningPosition.x > genRegion.x) || (!Horizontal && BeginningPosition.y < genRegion.y + genRegion.w || GenerateAllCellsFromStart)) {
				if (BeginningIndex < 0) {
					break;
				}

				GeneratePreviousCell();
			}

			// Restricting to the panel is only enabled once either end of the data is on screen;
			// dragging is disabled only when every cell exists.
			ScrollView.restrictWithinPanel = (BeginningIndex <= 0 || EndIndex == NumberOfCells);
			ScrollView.disableDragIfFits = (BeginningIndex <= 0 && EndIndex == NumberOfCells);
            if (ScrollView.disableDragIfFits && CentreIfFits) { //very expensive
                Bounds thisBounds = NGUIMath.CalculateRelativeWidgetBounds(transform, ScrollView.panel.transform);

                if (Horizontal) {
                    if ((thisBounds.size.y <= panel.width)) {
                        // Left and right pivots stay put; any other pivot shifts the scroll view
                        // so the content bounds are centred horizontally.
                        switch (pivot) {
                            case Pivot.TopLeft:
                            case Pivot.Left:
                            case Pivot.BottomLeft:
                                break;

                            case Pivot.TopRight:
                            case Pivot.Right:
                            case Pivot.BottomRight:
                                break;

                            default:
                                ScrollView.MoveRelative(new Vector3(-thisBounds.center.x, 0, 0));
                                break;
                        }
                    }
                }
            }
		}
	}

    /// <summary>
    /// Creates cells up to index count without any region test, capped by NumberOfCells.
    /// </summary>
    public void PrePopulateCells(int count) {
        while (EndIndex < count && EndIndex < NumberOfCells) {
            GenerateNextCell();
        }
    }

	private void GenerateNextCell() {
		GameObject nextChild = PopulateCell(EndIndex);
		PlaceAtEnd(nextChild);
	}

	private void GeneratePreviousCell() {
		GameObject previousChild = PopulateCell(BeginningIndex);
		PlaceAtBeginning(previousChild);
	}

	private GameObject PopulateCell(int index) {
		lastPoolGo = null;
		// When Inverted, index i maps to NumberOfCells - (i + 1); with 10 cells, index 0 asks the
		// delegate for item 9.
		GameObject populated = CellPopulator == null ? null : CellPopulator(this, Inverted ? (NumberOfCells - (index + 1)) : index);
		
		if (populated) {
			populated.name = index.ToString();
		}
		
		// A pooled object that was taken but not returned is never tracked in VisibleCells, so it
		// can't be released.
		if (lastPoolGo && populated != lastPoolGo) {
			Debug.LogWarning("SAPooledUITable.PopulateCell: Called GetPooledInstance but was not returned as GameObject. This will lead to memory leak as they will never be released again.");
		}
		
		lastPoolGo = null;
		return populated;
	}

	public GameObject GetCell(int index) {
		return VisibleCells.ElementAtOrDefault(index);
	}
	
	/// <summary>
	/// The region is a min corner plus width and height; the strict comparisons mean cells only
	/// touching an edge count as outside.
	/// </summary>
	private bool IsInRegion(Bounds bounds, Vector4 region) {
		Vector3 min = bounds.min;
		Vector3 max = bounds.max;
		return (min.y < region.y + region.w) && (max.y > region.y) && (min.x < region.x + region.z) && (max.x > region.x);
	}

	private void TriggerVisibleCellsChanged() {
		if (chk != null) {
			chk();
		}
	}

	private void PlaceAtBeginning(GameObject go) {
		if (go) {
			Transform t = go.transform;
			EnsureScrollParent(t);

			// The beginning edge moves first because it marks where the new cell's leading side
			// sits, whereas PlaceAtEnd places at the current edge and then advances it.
			Bounds b = GetBounds(t);

			if (Horizontal) {
				BeginningPosition.x -= b.size.x + Padding;
			} else {
				BeginningPosition.y += b.size.y + Padding;
			}

			PlaceElement(go, b, BeginningPosition);

			VisibleCells.Insert(0, go);
			TriggerVisibleCellsChanged();
		}

		// The index moves even for a null cell, so an empty index takes up a slot but no space.
		BeginningIndex -= 1;
	}
	private void PlaceAtEnd(GameObject go) {
		if (go) {
			Transform t = go.transform;
			EnsureScrollParent(t);
			Bounds b = GetBounds(t);
			
			PlaceElement(go, b, EndPosition);

			if (Horizontal) {
				EndPosition.x += b.size.x + Padding;
			} else {
				EndPosition.y -= b.size.y + Padding;
			}
			
			VisibleCells.Add(go);
			TriggerVisibleCellsChanged();
		}
		
		// The same applies here: a null cell still advances EndIndex, keeping later indexes
		// aligned with the data.
		EndIndex += 1;
	}

    /// <summary>
    /// Use this how wrapped content would if you sorted its children
    /// </summary>
    public void ShiftIndexes(int delta) {
        // Inverted tables count from the other end, so an insertion at the front of the data moves
        // the range the other way.
        if (Inverted) {
            delta = -delta;
        }
        BeginningIndex += delta;
        EndIndex += delta;
    }

    /// <summary>
    /// It's up to you to determine the summed bounds of the row or whatever of the child you want, until then just estimate if you have to
    /// </summary>
    public void ScrollToIndex(int index, float strength = 20) {
        if (!ScrollView) return;

        // Generates cells backwards until the target is after BeginningIndex, then forwards until
        // it is before EndIndex.
        while (BeginningIndex >= index && BeginningIndex >= 0) {
            GeneratePreviousCell();
        }
        while (EndIndex <= index && EndIndex < NumberOfCells) {
            GenerateNextCell();
        }

        // Converts the data index into a VisibleCells position. Example: BeginningIndex 4 and
        // index 7 give idx 2, the third visible cell.
        int idx = index - (BeginningIndex + 1);
        if (idx >= 0 && idx < VisibleCells.Count) {
            GameObject obj = VisibleCells[idx];
            Vector3 destination = Vector3.zero;
            
            if (Horizontal) {
				// Offsets the destination by half the grid size along the scroll axis so the cell
				// is positioned relative to the grid's extent.
				destination.x = obj.transform.localPosition.x - width / 2;		
			} else {
				destination.y = obj.transform.localPosition.y + height / 2;
			}

            // A positive strength animates with a spring and sets tweening so trimming pauses
            // until it finishes; zero or less jumps straight there.
            if (strength > 0) {
                tweening = true;
                spring = SpringPanel.Begin(ScrollView.gameObject, -destination, strength);
                spring.onFinished = FinishedScrolling;
            } else {
				ScrollView.transform.localPosition = -destination;
			}
        }

        return;

    }

    protected override void StartedScrolling() {
        base.StartedScrolling();
        tweening = false;
    }

    protected override void FinishedScrolling() {
        base.FinishedScrolling();
        tweening = false;
    }
}

/// <summary>
/// Adapts an item list to the table's index delegate; the table pulls items by index, and the count
/// is resynced each update.
/// </summary>
public class SATableScalablePopulator<T> : SATablePopulatorInterface {
    private SATablePopulateCellHandle<T> Handler;

    public SATableScalablePopulator(SAPooledUITable table, IList<T> items, SATablePopulateCellHandle<T> handler) {
        this.Table = table;
        this.Items = items;
        Handler = handler;
    }

    public SAPooledUITable Table { get; private set; }
    public IList<T> Items { get; private set; }

    public void InsertAtBeginning(T item) {
        // Shifting by one keeps the already visible cells pointing at the same items after they
        // move one index down.
        Items.Insert(0, item);
        Table.ShiftIndexes(1);
    }

    public void Init() {
        Table.Populate(HandlePopulateCellHandle, Items.Count);
    }

    private GameObject HandlePopulateCellHandle(SAPooledUITable table, int cellIndex) {
        // Indexes outside the list, which can happen after items are removed, produce an empty
        // cell.
        if(cellIndex >= 0 && cellIndex < Items.Count) {
            return this.Handler(table, Items[cellIndex], cellIndex);
        }
        return null;
    }

    public void PreUpdateCells() {
        Table.NumberOfCells = Items.Count;
    }
}

/// <summary>
/// Flattens a list of sections into one index space where each section contributes a header cell
/// followed by its rows.
/// </summary>
public class SATableSectionsPopulator<T> : SATablePopulatorInterface {
    private SATablePopulateSectionHandle SectionHandler;
    private SATablePopulateSectionRowHandle<T> RowHandler;

    public SATableSectionsPopulator(SAPooledUITable table, List<List<T>> items, SATablePopulateSectionHandle sectionHandler, SATablePopulateSectionRowHandle<T> cellHandler) {
        Table = table;
        Items = items;
        SectionHandler = sectionHandler;
        RowHandler = cellHandler;
    }

    public SAPooledUITable Table { get; private set; }
    public List<List<T>> Items { get; private set; }

    public void Init() {
        int count = 0;
        // Each section adds its row count plus one header. Example: [[a,b],[c]] gives 3 + 2 = 5
        // cells.
        Items.ForEach(i => count += i.Count + 1);
        Table.Populate(HandlePopulateCellHandle, count);
    }

    /// <summary>
    /// Does nothing, so the cell count stays as computed in Init even if the sections change.
    /// </summary>
    public void PreUpdateCells() { }

    private GameObject HandlePopulateCellHandle(SAPooledUITable table, int cellIndex) {
        int offsetted = cellIndex;
        // Counts down through headers and rows. With [[a,b],[c]], index 0 is header 0, 2 is row
        // (0,1), 3 is header 1 and 4 is row (1,0); indexes past the end return null.
        for (int s = 0, smax = Items.Count; s < smax; s++) {
            if (offsetted == 0) {
                return SectionHandler(table, s);
            }
            offsetted--;
            var array = Items[s];

            for (int c = 0, cmax = array.Count; c < cmax; c++) {
                if (offsetted == 0) {
                    return RowHandler(table, array[c], s, c);
                }
                offsetted--;
            }
        }

        return null;
    }
}
