/*
 * Makes one object copy the world position and rotation of a target in LateUpdate each frame;
 * AttachTo adds the component if it is absent and sets or replaces the target.
 */
using UnityEngine;

public sealed class Attachment : MonoBehaviour
{
    private Transform trackee;
    
    public static void AttachTo(GameObject attachment, Transform target)
    {
        Attachment attachment2 = NGUITools.AddMissingComponent<Attachment>(attachment);
        attachment2.trackee = target;
    }

    private void Awake()
    {
        this.cachedTransform = base.transform;
    }

    private void LateUpdate()
    {
        if (this.trackee != null)
        {
            this.cachedTransform.position = this.trackee.position;
            this.cachedTransform.rotation = this.trackee.rotation;
        }
    }

    private Transform cachedTransform;
}
