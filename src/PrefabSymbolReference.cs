using UnityEngine;

/// <summary>
/// Clicking any child in the Scene view selects this object instead.
/// </summary>
[SelectionBase]
public class PrefabSymbolReference : MonoBehaviour {
    /// <summary> The symbol name of the prefab. </summary>
    public string SymbolName;

    public bool Linked = true;
}
