/*
 * Moves this object so that the mean local position of its active children is cancelled out on the
 * chosen axes. Start applies this once, and Apply can be called again after the children change.
 */
using System.Collections.Generic;
using UnityEngine;

public class CentralizeForChildren : MonoBehaviour {
    [SerializeField] bool
        centraliseX,
        centraliseY,
        centraliseZ;

    private void Start() {
        Apply();
    }

    public void Apply() {

        List<GameObject> activeChildren = new List<GameObject>();
        
        var accumulatedPosition = new Vector3();
        foreach(Transform chiTransform in transform) {
            // Only children that are active themselves count; inactive ones neither add to the sum
            // nor to the count.
            if(chiTransform.gameObject.activeSelf) {
                activeChildren.Add(chiTransform.gameObject);
                accumulatedPosition += chiTransform.localPosition;
            }
        }

        // With no active children the position stays as it is. For example, active children at x 0
        // and 200 average 100, so the container moves to x -100. The children's centre lands on
        // the parent's origin only when the container has no rotation or scale.
        if(activeChildren.Count > 0) {
            var averagePosition = accumulatedPosition / (float)activeChildren.Count;
            var containerPosition = transform.localPosition;
            if(centraliseX) {
                containerPosition.x = -averagePosition.x;
            }
            if(centraliseY) {
                containerPosition.y = -averagePosition.y;
            }
            if(centraliseZ) {
                containerPosition.z = -averagePosition.z;
            }
            transform.localPosition = containerPosition;
        }
    }
}
