using System;
using UnityEngine;

/// @brief
/// Object loaded in a factory. It mustn't do any logic with effects (only transform, visibility), because
/// pooled Model doesn't get new logic and doesn't reset variables. Implement this logic on the top and
/// listen/activate it on Reactivate and Deactivate events.
public sealed class Model : MonoBehaviour
{
    /// <summary>
    /// Returns the object to its pool if it has a PooledObject; otherwise it is destroyed. The this
    /// != null check skips objects that are already destroyed.
    /// </summary>
    public void Release()
    {
        if (this != null)
        {
            var po = GetComponent<PooledObject>();
            if (po != null)
            {
                po.Release();
            }
            else
            {
                Destroy(gameObject);
            }
        }
    }
}
