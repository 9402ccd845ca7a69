/*
 * A field-only attribute that has no members and carries no data.
 */
using System;
using UnityEngine;

[AttributeUsage(AttributeTargets.Field)]
public class SymbolInternal : Attribute
{
}
