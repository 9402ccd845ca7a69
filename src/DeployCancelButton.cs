using UnityEngine;

/// <summary>
/// Marks the button that cancels a deploy: a touch over it deploys nothing.
/// </summary>
public class DeployCancelButton : MonoBehaviour
{
}
