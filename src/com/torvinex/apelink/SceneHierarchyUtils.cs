/*
 * Finds the scene's root GameObjects and searches their hierarchies by instance ID. GetRoots scans
 * every loaded GameObject and keeps roots with no hideFlags that are active in the hierarchy or
 * would be once activated; FindByInstanceID searches each kept root's subtree with Find.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.torvinex.apelink {

	public static class SceneHierarchyUtils {
		public static IList<UnityEngine.GameObject> GetRoots() {
			List<GameObject> roots = new List<GameObject>();
			GameObject[] go = Resources.FindObjectsOfTypeAll<GameObject>();
			for (int i = 0, iLen = go.Length; i < iLen; i++) {
				bool hasGameObject = false;
				GameObject g = go[i];
				if(g.hideFlags == HideFlags.None && g.transform.root == g.transform) {
					if(g.activeInHierarchy) {
						hasGameObject = true;
					} else if(!g.activeSelf) {
						g.SetActive(true);
						hasGameObject = g.activeInHierarchy;
						g.SetActive(false);
					}
				}
				if(hasGameObject) {
					roots.Add(g);
				}
			}
			return roots;
		}

		public static GameObject FindByInstanceID(int ID) {
			GameObject go = null;
			IList<GameObject> roots = GetRoots();
			for (int i = 0; i < roots.Count; i++) {
				Transform t = Find(roots[i].transform, t0 => t0.gameObject.GetInstanceID() == ID);
				if(t != null) {
					go = t.gameObject;
					break;
				}
			}
			return go;
		}

		/// <summary>
		/// Recursive pre-order search returning the first transform that matches, or null.
		/// </summary>
		private static Transform Find(Transform root, Func<Transform, bool> predicate) {
			if(predicate(root)) {
				return root;
			}
			for(int i = 0, iLen = root.childCount; i < iLen; i++) {
				Transform t = Find(root.GetChild(i), predicate);
				if(t) {
					return t;
				}
			}
			return null;
		}
	}
}
