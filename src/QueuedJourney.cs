/*
 * Holds a queued movement target as a 2D point plus an aimless flag.
 */
using UnityEngine;
	
public class QueuedJourney
{
    public Vector2 Destination;
    public bool IsAimless;

    public QueuedJourney(float x, float y, bool aimless)
    {
        Destination = new Vector2(x,y);
        IsAimless = aimless;
    }
}
