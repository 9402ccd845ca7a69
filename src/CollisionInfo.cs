/*
 * Carries a single RaycastHit as the payload of an event argument.
 */
using System;
using UnityEngine;


public class CollisionInfo : EventArgs
{
    public RaycastHit Hit;
}
