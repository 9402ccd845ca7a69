/*
 * Extension helpers that make a list of UI component handles match a sequence of contents.
 * ContentFill reuses the handles in order, destroys any left over, instantiates extra children
 * from the prefab under the parent, and calls the action for each content. The grid overload
 * passes the same job to SAUIGrid.Populate, and ContentActivate only toggles a fixed set of
 * handles.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = System.Random;
using com.torvinex.wolf.config;

public static class ContentFiller {
    public static void ContentFill<ComponentType, FillType>(this GameObject parent, ComponentType childPrefab, IList<ComponentType> componentHandles, IEnumerable<FillType> contents, Action<ComponentType, FillType> action) where ComponentType : Component {
        var contentsEnumerator = contents.GetEnumerator();
        // For example, 5 handles and 2 contents fill two handles and destroy three; 3 handles and
        // 5 contents fill three and create two more.
        for(int i = 0; i < componentHandles.Count; ++i) {
            if(contentsEnumerator != null) {
                if(contentsEnumerator.MoveNext()) {
                    action(componentHandles[i], contentsEnumerator.Current);
                } else {
                    // Null marks the contents as used up, so every remaining handle is destroyed
                    // without calling MoveNext again.
                    contentsEnumerator = null;
                }
            }

            if(contentsEnumerator == null) {
                // Clean up unnecessary component handles.
                var handle = componentHandles[i];
                UnityEngine.Object.Destroy(handle.gameObject);
                // Decrementing after the removal keeps i on the handle that shifted into this
                // slot.
                componentHandles.RemoveAt(i--);
            }
        }

        // Create new component handles.
        if(contentsEnumerator != null) {
            while(contentsEnumerator.MoveNext()) {
                GameObject child = NGUITools.AddChild(parent, childPrefab.gameObject);
                ComponentType component = child.GetComponent<ComponentType>();
                componentHandles.Add(component);
                action(component, contentsEnumerator.Current);
            }
        }
    }

    public static void ContentFill<ComponentType, FillType>(SAUIGrid parentGrid, ComponentType childPrefab, IList<ComponentType> componentHandles, IEnumerable<FillType> contents, Action<ComponentType, FillType> action) where ComponentType : Component {
        parentGrid.Populate(childPrefab, contents, action, componentHandles);
    }

    /// <summary>
    /// Fills a fixed set of handles in order, one content each, turning on the filled ones and off
    /// the rest. Contents beyond the handles are left out.
    /// </summary>
    public static void ContentActivate<ComponentType, FillType>(IList<ComponentType> componentHandles, IEnumerable<FillType> contents, Action<ComponentType, FillType> action) where ComponentType : Component {
        var contentsEnumerator = contents.GetEnumerator();
        for(int i = 0; i < componentHandles.Count; ++i) {
            bool filled = contentsEnumerator.MoveNext();
            componentHandles[i].gameObject.SetActive(filled);
            if(filled) {
                action(componentHandles[i], contentsEnumerator.Current);
            }
        }
    }
}
