/*
 * Stores a symbol name and a Linked flag; [SelectionBase] makes scene-view clicks select this
 * object, and its serialization callbacks do nothing.
 */
using UnityEngine;

[SelectionBase]
[ExecuteInEditMode]
public class SymbolReference : MonoBehaviour, ISerializationCallbackReceiver
{
	public string SymbolName;
	public bool Linked = true;

	public void OnAfterDeserialize()
	{
	}

	public void OnBeforeSerialize()
	{
	}
}
