/*
 * Declares delegate signatures for callbacks used across the program; only their shapes are fixed
 * here, and any method with a matching signature can be assigned.
 */
using UnityEngine;

public delegate float GetPanBarrierHandler(float defaultLimit);

public delegate bool IsoCameraDraggable();

/// <summary>
/// Callers that omit scale get 1f, because the default value is part of the delegate's signature.
/// </summary>
public delegate void JBCDrawBodyHandler(float width, float height, float scale = 1f);

public delegate string JBCEmailFormatter(ConsoleLog log);

public delegate string JBCEmailPostFormatter(string body);

public delegate void JBCLogSelectedHandler(ConsoleLog log);

public delegate void JBConsoleMenuHandler();

public delegate int RoosterDelegate();

public delegate GameObject SATablePopulateCellHandle<T>(SAPooledUITable table, T item, int cellIndex);

public delegate GameObject SATablePopulateSectionHandle(SAPooledUITable table, int sectionIndex);

public delegate GameObject SATablePopulateSectionRowHandle<T>(SAPooledUITable table, T item, int sectionIndex, int rowIndex);

public delegate Color VPaintObjectPositionalModifier(Color color, float distance);
