/*
 * Scores how well this camera fits a building's footprint: a 3x4 building (area 12) scores 4 when
 * MaxArea is 16 and int.MaxValue when MaxArea is 9.
 */
using com.torvinex.wolf.config;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class EntityTemplateCameraSelector : MonoBehaviour {
	[SerializeField] private int MaxArea;

	public int MatchQuality(BuildingTemplate template) {
		int area = template.width * template.height;

		// We only match to an equal-to-or-greater area.
		if (area > MaxArea) {
			return int.MaxValue;
		}
		return MaxArea - area;
	}
}
