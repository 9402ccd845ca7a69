/*
 * Shows or hides a junction pillar's optional extension object.
 */
using UnityEngine;

public class DualWallJunction : MonoBehaviour
{
    public GameObject extension;

    public void SetExtensionShown(bool shown)
    {
        extension.SetActiveIfExists(shown);
    }
}
