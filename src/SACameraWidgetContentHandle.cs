/*
 * Holds inspector-assigned references to a camera and an object container.
 */
using UnityEngine;

public class SACameraWidgetContentHandle : MonoBehaviour {
	[SerializeField]
	public Camera renderCamera;
	
	[SerializeField]
	public GameObject objectContainer;
}
