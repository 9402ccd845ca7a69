/*
 * Destroys this object, or its hierarchy root, after deadTime seconds.
 */
using UnityEngine;

public class DeadTime : MonoBehaviour {

	public bool destroyRoot = false;
	public float deadTime = 1.5f;

	void Awake () {
		Destroy ((destroyRoot) ? transform.root.gameObject : gameObject, deadTime);
	}
}
