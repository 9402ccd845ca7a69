/*
 * A sealed component with no members that implements Symbolic as a marker.
 */
using UnityEngine;

public sealed class SymbolDefinition : MonoBehaviour, Symbolic
{
}
