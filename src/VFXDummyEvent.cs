using UnityEngine;

public class VFXDummyEvent : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
        // Sends OnSpawned to this object and its children. DontRequireReceiver avoids an error
        // when nothing handles it.
        BroadcastMessage("OnSpawned", SendMessageOptions.DontRequireReceiver);
	}
}
