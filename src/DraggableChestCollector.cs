using UnityEngine;

/// <summary>
/// Marks the surface a DraggableChestItem is dropped on to open it.
/// </summary>
public class DraggableChestCollector : MonoBehaviour
{
}
