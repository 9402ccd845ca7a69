/*
 * Hides its GameObject from the Hierarchy window, in edit mode too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class VPaintEditorBehaviour : MonoBehaviour {

    public void OnEnable() 
    {
        gameObject.hideFlags = HideFlags.HideInHierarchy;
    }
}
