/*
 * Declares a canvas set piece adding nothing to its base class.
 */
using System;
using UnityEngine;

using Random = UnityEngine.Random;

public class SparringSetPiece : CanvasSetPiece
{
}
