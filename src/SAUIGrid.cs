/*
 * Lays out a non-virtualized grid by calling a populate callback repeatedly until it returns null,
 * giving each call the grid panel object as parent. Each returned object goes after the current
 * end edge, or before the beginning edge when Reversed. Nothing is pooled or released afterwards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/SAGrid")]
public class SAUIGrid : SAUIGridBase {
	public delegate GameObject GridPopulatorDelegate(GameObject parent);
	
	private GridPopulatorDelegate populatorCallback;
	
	public override void InitGrid() {
		base.InitGrid();
	}
	
	public void Populate(GridPopulatorDelegate populatorCallback) {
		RemoveAll();

		this.populatorCallback = populatorCallback;

		InitGrid();
		Continue();
	}

	public void Populate<ComponentType, FillType>(ComponentType childPrefab, IEnumerable<FillType> contents, Action<ComponentType, FillType> action, IList<ComponentType> componentHandles = null) where ComponentType : Component {
		// The enumerator is shared by every callback call, so each call consumes the next item,
		// and running out ends Continue's loop.
		System.Collections.Generic.IEnumerator<FillType> contentIt = contents.GetEnumerator();
		if(componentHandles != null){ componentHandles.Clear(); }
		Populate(
			(parent) => {
				if (!contentIt.MoveNext()) {
					return null;
				}
				GameObject go = NGUITools.AddChild(parent, childPrefab.gameObject);
				ComponentType nc = go.GetComponent<ComponentType>();
				if(componentHandles != null) {
					componentHandles.Add(nc);
				}
				action(nc, contentIt.Current);
				return go;
			}
		);
	}
	
	// Does the actual work. 
	public void Continue() {
		InitGrid();
		if (populatorCallback == null) return;
		// Stops at the first null, so the callback must eventually return null or this never ends.
		while(true) {
			GameObject go = populatorCallback(GridPanel.gameObject);
			if (go) {
                if (Reversed) {
                    AddToBeginning(go);
                } else {
                    AddToEnd(go);
                }
			} else {
				break;
			}
		}
	}

	public void AddToEnd(GameObject go) {
		if (!go) return;

		InitGrid();
		Transform t = go.transform;
		EnsureScrollParent(t);
		
		Bounds b = GetBounds(t);
		
		// The object is placed at the old end edge, and the edge then advances by its size plus
		// Padding; vertical grids grow downward.
		PlaceElement(go, b, EndPosition);

		if (Horizontal) {
			EndPosition.x += b.size.x + Padding;
		} else {
			EndPosition.y -= b.size.y + Padding;
		}

		EndIndex += 1;
	}

	public void AddToBeginning(GameObject go) {
		if (!go) return;

		InitGrid();
		Transform t = go.transform;
		EnsureScrollParent(t);
		
		Bounds b = GetBounds(t);
		
		// The beginning edge moves first, so the new object sits just before the existing content.
		if (Horizontal) {
			BeginningPosition.x -= b.size.x + Padding;
		} else {
			BeginningPosition.y += b.size.y + Padding;
		}

		PlaceElement(go, b, BeginningPosition);

		BeginningIndex -= 1;
	}
}
