/*
 * Shows a 3D model for a building template in a camera widget. It resolves a prefab, falling back
 * to a shuttle's prefab, loads it asynchronously and instantiates it into the widget. It then
 * picks the child camera that best fits the building's footprint.
 */
using System;
using com.torvinex.wolf.config;
using UnityEngine;

[RequireComponent(typeof(SAUICameraWidget))]
public class Entity3DPortrait : MonoBehaviour {
	[SerializeField] private SAUICameraWidget cameraWidget;

	private void Awake() {
		if (!cameraWidget) {
			cameraWidget = GetComponent<SAUICameraWidget>();
		}
	}

	public void Setup(BuildingTemplate template) {
		UnityAsset prefab = ResolvePrefab(template);
		if (prefab != null) {
			ResourceLoader.Instance.LoadAsync(prefab.id, delegate(UnityEngine.Object obj) {
				GameObject instance = UnityEngine.Object.Instantiate(obj) as GameObject;
				if (instance) {
					// Setup the widget
					cameraWidget.Setup(instance, 1f, 1f);

					// Find the properly-sized camera
					EntityTemplateCameraSelector[] choices = cameraWidget.content.GetComponentsInChildren<EntityTemplateCameraSelector>(true);
					if (choices != null) {
						// Starts at int.MaxValue and compares with strict less-than, so selectors
						// that return int.MaxValue for a too-large area are never chosen; the
						// smallest spare area wins.
						int matchQuality = int.MaxValue;
						EntityTemplateCameraSelector selection = null;
						foreach (EntityTemplateCameraSelector choice in choices) {
							int newQuality = choice.MatchQuality(template);
							if (newQuality < matchQuality) {
								matchQuality = newQuality;
								selection = choice;
							}
						}

						if (selection != null) {
							cameraWidget.content.renderCamera = selection.GetComponent<Camera>();
						}
					}
				}
			});
		}
	}
	
	private static UnityAsset ResolvePrefab(BuildingTemplate template) {
		UnityAsset prefab = EntityTemplateCommonUtils.GetPrefab(template);
		// Used when the building has no prefab of its own: the shuttle that ArrayUtils.Find
		// returns for a non-null shuttleTemplate supplies the prefab.
		if (prefab == null && template.providesShuttles != null) {
			ShuttleTemplate shuttle = ArrayUtils.Find(template.providesShuttles, delegate(ShuttleTemplate obj) {
				return obj != null && obj.shuttleTemplate != null;
			});
			if (shuttle != null && shuttle.shuttleTemplate != null) {
				prefab = EntityTemplateCommonUtils.GetPrefab(shuttle.shuttleTemplate);
			}
		}

		return prefab;
	}
}
