/*
 * Builds a JSON array describing every GameObject under the scene roots and passes the string to
 * the response callback. Each GameObject, component, material, animator layer and field becomes a
 * flat object with id, parentId, name and (except field rows) activeSelf; the receiver rebuilds
 * the tree from parentId. Roots come from SceneHierarchyUtils.GetRoots, and each root's transforms
 * are walked in turn. WriteObject and WriteFieldData start each entry with a comma, so they rely
 * on the GameObject entry already written before them.
 */
using System;
using System.Linq;
using System.Text;
using UnityEngine;

namespace com.torvinex.apelink {
	public class GetSceneHierarchyCommand : ApeLinkCommandNoInput<string> {

		public GetSceneHierarchyCommand() {
		}

        public override string GetID() {
			return "GetSceneHierarchy";
		}

		protected override void Execute(Action<string> onResponse) {
			StringBuilder o = new StringBuilder();
			o.Append("[");

			// Sorting by sibling index makes the top-level output follow the order of the roots in
			// the scene.
			GameObject[] roots = SceneHierarchyUtils.GetRoots().OrderBy(r => r.transform.GetSiblingIndex()).ToArray();
			bool seenAtLeastOneElement = false;
			for (int i = 0, iLen = roots.Length; i < iLen; i++) {
				GameObject root = roots[i];
				// The result includes the root's own Transform and inactive descendants, so one
				// pass covers the whole subtree.
				Transform[] allChildren = root.GetComponentsInChildren<Transform>(includeInactive: true);
				for (int j = 0, jLen = allChildren.Length; j < jLen; j++) {
					// Only GameObject entries need this separator; the flag is set after each
					// object, so the first entry of the array gets no leading comma.
					if(seenAtLeastOneElement) {
						seenAtLeastOneElement = false;
						o.Append(",");
					}
					Transform t = allChildren[j];
					GameObject go = t.gameObject;
					Transform goParent = t.parent;
					o.Append('{');

					int id = go.GetInstanceID();
					// This key prefixes every child id, e.g. 1234 gives "1234.layer" and
					// components keyed by their own instance IDs.
					string goKey = id.ToString();

					o.Append("\"id\":\"");
					o.Append(goKey);
					o.Append("\",");

					// Roots have no parent, so their entry omits parentId.
					if(goParent) {
						o.Append("\"parentId\":\"");
						o.Append(goParent.gameObject.GetInstanceID());
						o.Append("\",");
					}

					o.Append("\"name\":\"");
					o.Append(go.name);
					if(go.hideFlags != HideFlags.None) {
						o.Append(" (").Append(go.hideFlags.ToString()).Append(")");
					}
					o.Append("\",");

					o.Append("\"activeSelf\":");
					o.Append(go.activeSelf ? "true" : "false");

					o.Append('}');

					if(go.hideFlags != HideFlags.None) {
						WriteFieldData(o, goKey, "hideFlags", go.hideFlags.ToString());
					}
					// Layer is written for roots and wherever it differs from the parent, so a
					// child sharing its parent's layer shows none.
					if(!goParent || goParent.gameObject.layer != go.layer) {
						WriteFieldData(o, goKey, "layer", LayerMask.LayerToName(go.layer));
					}
					Component[] components = go.GetComponents<Component>();
					for (int k = 0, kLen = components.Length; k < kLen; k++) {
						Component c = components[k];
						string cKey = c.GetInstanceID().ToString();
						// Only MonoBehaviours report their enabled state; every other component is
						// listed as active.
						WriteObject(o, goKey, cKey, "COMPONENT " + c.GetType().Name, !(c is MonoBehaviour) || ((MonoBehaviour)c).enabled);

						// Transform and Renderer get hand-picked properties instead of reflection;
						// the Animator branch leaves this true, so Animator fields are also dumped
						// below.
						bool writeAllFieldsViaReflection = true;
						if(c is Transform) {
							Transform ct = (Transform)c;
							WriteFieldData(o, cKey, "Position", ct.localPosition);
							WriteFieldData(o, cKey, "Rotation", ct.localRotation);
							WriteFieldData(o, cKey, "Scale", ct.localScale);
							writeAllFieldsViaReflection = false;
						} else if(c is Renderer) {
							Renderer cr = (Renderer)c;
							if(cr.materials != null) {
								Material[] materials = cr.materials;
								for (int l = 0, lLen = materials.Length; l < lLen; l++) {
									// Material keys extend the component key with the index, e.g.
									// "5678.0" for the first material.
									string mKey = cKey + "." + l;
									Material cm = materials[l];
									WriteObject(o, cKey, mKey, "Material[" + l + "] " + cm.name, true);
									WriteFieldData(o, mKey, "renderQueue", cm.renderQueue);
									WriteFieldData(o, mKey, "color", cm.color);
									if(cm.mainTexture != null) {
										WriteFieldData(o, mKey, "mainTexture", cm.mainTexture);
									}
									Shader cms = cm.shader;
									if(cms != null) {
										WriteFieldData(o, mKey, "shader", cms + (cms.isSupported ? string.Empty : " isSupported=false") + " Q=" + cms.renderQueue + " LOD=" + cms.maximumLOD);
									}
								}
							}
							WriteFieldData(o, cKey, "receiveShadows", cr.receiveShadows);
							WriteFieldData(o, cKey, "isVisible", cr.isVisible);
							WriteFieldData(o, cKey, "isPartOfStaticBatch", cr.isPartOfStaticBatch);
							WriteFieldData(o, cKey, "sortingLayerName", cr.sortingLayerName);
							WriteFieldData(o, cKey, "sortingOrder", cr.sortingOrder);
							WriteFieldData(o, cKey, "shadowCastingMode", cr.shadowCastingMode);
							WriteFieldData(o, cKey, "tag", cr.tag);
							writeAllFieldsViaReflection = false;
						} else if(c is Animator) {
							Animator ca = (Animator)c;
							WriteFieldData(o, cKey, "cullingMode", ca.cullingMode);
							WriteFieldData(o, cKey, "fireEvents", ca.fireEvents);
							WriteFieldData(o, cKey, "hasTransformHierarchy", ca.hasTransformHierarchy);
							WriteFieldData(o, cKey, "isInitialized", ca.isInitialized);
							// Each animator layer becomes a node keyed like "9012.1", with its
							// current clips listed beneath it.
							for(int l = 0, lLen = ca.layerCount; l < lLen; l++) {
								string layerKey = cKey + "." + l;
								WriteObject(o, cKey, layerKey, "Layer " + l, true);
								AnimatorClipInfo[] ancl = ca.GetCurrentAnimatorClipInfo(l);
								for (int q = 0, qLen = ancl.Length; q < qLen; q++) {
									AnimatorClipInfo clinp = ancl[q];
									WriteFieldData(o, layerKey, "clip", clinp.clip + " weight=" + clinp.weight);
								}
							}
						}
						if(writeAllFieldsViaReflection) {
							// Both public and non-public instance fields of the component's
							// runtime type are read.
							var fields = c.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic); 
							foreach (var field in fields) {
								WriteFieldData(o, cKey, field.Name, field.GetValue(c));
							}
						}
					}

					seenAtLeastOneElement = true;
				}
			}
			o.Append("]");
			onResponse(o.ToString());
		}

		/// <summary>
		/// Emits a comma-led node entry that can itself have children.
		/// </summary>
		private static void WriteObject(StringBuilder o, string parentId, string id, string name, bool isActiveSelf) {
			o.Append(",{\"id\":\"").Append(id).Append("\",\"parentId\":\"").Append(parentId).Append("\",")
				.Append("\"name\":\"").Append(name).Append("\",")
				.Append("\"activeSelf\":").Append(isActiveSelf ? "true":"false")
				.Append('}');
		}

		/// <summary>
		/// Emits a comma-led leaf entry, e.g. parent "1234", field "layer", value "Default" gives
		/// {"id":"1234.layer","parentId":"1234","name":"layer=Default"}. Concatenating with an
		/// empty string turns a null value into empty text; quotes, newlines and tabs in the value
		/// are escaped.
		/// </summary>
		private static void WriteFieldData(StringBuilder o, string parentId, string fieldName, object fieldValue) {
			o.Append(",{\"id\":\"").Append(parentId).Append(".").Append(fieldName)
				.Append("\",\"parentId\":\"").Append(parentId).Append("\",")
				.Append("\"name\":\"").Append(fieldName).Append("=")
					.Append((string.Empty + fieldValue).Replace("\"", "\\\"").Replace("\n", "\\n").Replace("\t", "\\t"))
				.Append("\"}");
		}
	}
}
