/*
 * Holds resize settings only: width and height locks, target widgets and nested resizable symbols.
 */
using UnityEngine;

public class ResizableSymbol : MonoBehaviour, Symbolic
{
	public bool InternalLockWidth;
	public bool InternalLockHeight;
	public UIWidget[] InternalWidgets;
	public ResizableSymbol[] InternalResizableSymbols;
	public bool ResizeFromWidget;
}
