using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Walks a shuffled group of troops along a looping route that joins three random clear corners,
/// pausing every so often so they can celebrate.
/// </summary>
public class CongaSetPiece : CanvasSetPiece
{
    float congaSpeed = 0.7f;

    private float congaTime;
    private float congaPause;
    private float timeSincePause;
    private List<CanvasTroopNav> units;
    private List<Vector3> route;

    private float congaStartTime;

    /// <summary>
    /// Returns true once the conga time has run out, so the caller knows to end the set piece.
    /// </summary>
    public override bool Update(float timeDelta)
    {
        if (congaPause <= 0)
        {
            congaTime -= timeDelta;

            timeSincePause += timeDelta;
            // A pause of 4 seconds starts after 5 seconds of walking; since StartConga sets the
            // counter to -8, the first pause comes about 13 seconds in.
            if (timeSincePause > 5f)
            {
                congaPause = 4;
                timeSincePause = 0;

                foreach (CanvasTroopNav unit in units)
                {
                    if (unit != null)
                        unit.TriggerCelebrateIfNearSetPieceTarget();
                }
            }
        }
        else
        {
            congaPause -= timeDelta;
        }

        // While paused, congaTime is not reduced and no targets are set, so the line resumes from
        // the same spot.
        if (congaTime > 0)
        {
            if (units != null)
            {
                float offset = 0;               // Allow unit to space them out...
                foreach (CanvasTroopNav unit in units)		// Update the route calc if not null...
                {
                    if (unit != null && congaPause <= 0)
                    {
                        // Each unit sits 1.8 time units further along than the one before it. At
                        // the speed 0.7 * 0.9 that is about 1.13 route steps, so the line keeps
                        // its spacing.
                        unit.SetSetPieceTarget(UpdateCongaForUnit((congaStartTime - congaTime + offset) * congaSpeed * 0.9f, route));
                    }

                    // The offset grows even for null units, so the gaps stay where a unit has
                    // dropped out.
                    offset += 1.8f;
                }
            }
        }
        else
        {
            return true;
        }

        return false;
    }

    public override void End()
    {
        congaTime = 0;
        if (units != null)
        {
            foreach (CanvasTroopNav unit in units)
            {
                if (unit != null)
                    unit.EndSetPiece();
            }
        }

        units = null;
    }

    /// <summary>
    /// Returns false and leaves the state unchanged when there are no units, no world, or no route
    /// could be found.
    /// </summary>
    public bool StartConga(List<CanvasTroopNav> canvasUnits, float time, TileWorld world)		// Prep...
    {
        if (world == null || canvasUnits == null || canvasUnits.Count == 0)
            return false;

        CalculateRoute(world);
        if (route == null)
            return false;

        congaTime = congaStartTime = time;
        // A negative start delays the first celebration pause by an extra 8 seconds.
        timeSincePause = -8f;
        congaPause = 0;

        // Copy our unit list and randomize it - because we want them marching about a bit randomly...
        List<CanvasTroopNav> list = new List<CanvasTroopNav>();
        list.AddRange(canvasUnits);
        units = new List<CanvasTroopNav>();

        // First go for each unit in the conga list (the canvas nav list)...
        while (list.Count > 0)
        {
            // Picks random entries from a copy, so the caller's list is left alone while the
            // marching order is shuffled.
            int index = 0;
            if (world != null)
                index = world.Random.Range(0, list.Count);

            CanvasTroopNav unit = list[index];

            units.Add(unit);
            list.Remove(unit);
        }

        float offset = 0;               // Allow unit to space them out...
        foreach (CanvasTroopNav unit in units)		// Update the route calc if not null...
        {
            // Every unit is started here, but only units with a change-form component get a
            // starting position and an offset step.
            unit.StartSetPiece(congaSpeed);

            // This starts them off in a bunch new position to start walking from... that's "reasonable"...
            if (unit.Entity != null)
            {
                EntityCanvasChangeForm change = unit.Entity.FindComponent<EntityCanvasChangeForm>();
                if (change != null)
                {
                    // Here congaTime still equals congaStartTime, so the position depends only on
                    // the offset. This matches the first positions Update will hand out.
                    Vector2 pos = UpdateCongaForUnit((congaStartTime - congaTime + offset) * congaSpeed * 0.9f, route);
                    change.StartJourney(pos.x, pos.y);

                    offset += 1.8f;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// pos is measured in route steps. The integer part picks a segment and the fraction
    /// interpolates along it, both wrapping around the route. For example, pos 5.25 on a route of 4
    /// gives indices 1 and 2, a quarter of the way from 1 to 2.
    /// </summary>
    Vector2 UpdateCongaForUnit(float pos, List<Vector3> route)
    {
        int current = (int)(pos) + 1;
        int previous = (int)pos;
        float lerp = pos - previous;
        int count = route.Count;

        // Wrapping makes the route a closed loop, so the last point leads back to the first.
        while (current >= count)
            current -= count;
        while (current < 0)
            current += count;

        while (previous >= count)
            previous -= count;
        while (previous < 0)
            previous += count;

        Vector3 currentPos = route[current];
        Vector3 lastPos = route[previous];
        Vector3 change = currentPos - lastPos;

        change *= lerp;

        return lastPos + change;
    }

    /// <summary>
    /// Builds the route through three of the four corners, starting from a random one. If any
    /// corner has no clear tile, or any leg cannot be walked, the route is set to null.
    /// </summary>
    void CalculateRoute(TileWorld map)
    {
        if (map != null)
        {
            route = new List<Vector3>();

            // Randomize the start corner - this way we get randomness on the characters path, or in the case of effective dead ends just switch corners...
            int firstCorner = map.Random.Range(0, 4);

            bool success;
            int i;
            for (i = 0; i < 3; i++)			// Basic idea is this - work from edge to edge, we count the edge spaces, then head for and empty edge space and then keep adding destinations as long as there are new ones - so we look for a path that is RELATIVELY direct (these things are NOT optimal anyway...)
            {
                int corner = (i + firstCorner) % 4;
                Vector3 destination = FindEmptySquare(map, corner, out success);

                if (success)
                {
                    // Only the first corner is added as a plain point; each later corner is
                    // reached tile by tile from the end of the route.
                    if (i == 0)
                        route.Add(destination);
                    else
                        success = RouteToWayPoint(route, destination, map);
                }

                if (!success)
                {
                    route = null;
                    return;
                }
            }

            // So, we should end up with a list of target destinations that has simple - no need for absolute perfection - path form a to b to c etc. (theoretical)
        }
    }

    /// <summary>
    /// Extends the list step by step toward the waypoint. It stops after 80 steps and returns false
    /// if the waypoint was not reached, although the steps already added stay in the list.
    /// </summary>
    bool RouteToWayPoint(List<Vector3> tilePositions, Vector3 nextWayPoint, TileWorld map)
    {
        // So, we are connecting from the 'end' of the list that is passed in...
        if (tilePositions.Count < 1)
            return true;

        Vector3 lastPos = new Vector3(-100, -100);          // Impossible coords for the first one... limited backtrack right now.
        if (tilePositions.Count > 1)
            lastPos = tilePositions[tilePositions.Count - 2];

        Vector3 newPos = tilePositions[tilePositions.Count - 1];

        // The problem is we might get squeezed off with no solution, so limit it in worst case scenario...
        int limit = 0;
        while (newPos != nextWayPoint && limit < 80)		// Basic idea, go towards the destination, when there is no more space to step (previous coords excluded), head to next opening...
        {
            // First test the adjacent positions for the one nearest the destination...
            Vector3 next = GetNext(lastPos, newPos, nextWayPoint, map);

            lastPos = newPos;
            newPos = next;

            tilePositions.Add(newPos);
            limit++;
        }

        bool reachedGoal = newPos == nextWayPoint;

        return reachedGoal;
    }

    /// <summary>
    /// Greedy step: picks the open neighbour with the smallest Manhattan distance to the target,
    /// and never steps straight back to the previous tile. If there is no open neighbour, it stays
    /// on the current tile.
    /// </summary>
    Vector3 GetNext(Vector3 prev, Vector3 current, Vector3 targetPos, TileWorld map)
    {
        Vector3 newPos = current;

        // Get a list of spaces adjacent (no diagonals) and see which is closest to the target destination... if something happens the character should re-plot the course how
        // ever that should not normally be the case. 
        List<Vector3> validPositions = FindValidPositions(current, map);

        // Remove the previous position from our list...
        if (validPositions.Contains(prev))
            validPositions.Remove(prev);						// Not going to go back to it - damn special cases all the way...

        List<Vector3> XOnlySpaces = FindValidPositions(current, map);
        if (XOnlySpaces.Contains(prev))
            XOnlySpaces.Remove(prev);

        // Now work out which one is closest...
        float bestSoFar = float.MaxValue;

        int count = validPositions.Count;
        int randomStart;
        if (count == 0)
            randomStart = 0;
        else
            randomStart = map.Random.Range(0, count);

        // A random start index makes ties go to a random neighbour rather than always the first
        // one found.
        for (int j = 0; j < count; j++)					// So, we are using the list size to limit the iteration just encase it ends up missing the space we are in and causing an overflow...
        {
            int i = j + randomStart;
            while (i >= count)
                i -= count;

            Vector3 test = validPositions[i];

            Vector3 diff = targetPos - test;
            diff.x = Mathf.Abs(diff.x);
            diff.y = Mathf.Abs(diff.y);                 // Just to work from distance...

            float dif = diff.x + diff.y;
            if (dif < bestSoFar)
            {
                bestSoFar = dif;
                newPos = test;
            }
        }

        // Next the second candidate list...
        count = XOnlySpaces.Count;
        if (count == 0)
            randomStart = 0;
        else
            randomStart = map.Random.Range(0, count);

        for (int j = 0; j < count; j++)					// So, we are using the list size to limit the iteration just encase it ends up missing the space we are in and causing an overflow...
        {
            int i = j + randomStart;
            while (i >= count)
                i -= count;

            Vector3 test = XOnlySpaces[i];

            Vector3 diff = targetPos - test;
            diff.x = Mathf.Abs(diff.x);
            diff.y = Mathf.Abs(diff.y);                 // Just to work from distance...

            // The second list holds the same positions as the first, so with the 0.5 penalty it
            // can never beat what the first pass chose.
            float dif = diff.x + diff.y + 0.5f;         // Slight penalty for this pass...
            if (dif < bestSoFar)
            {
                bestSoFar = dif;
                newPos = test;
            }
        }

        return newPos;
    }

    /// <summary>
    /// Returns the four orthogonal neighbours that are on the map and hold no wall, building or
    /// obstacle.
    /// </summary>
    static List<Vector3> FindValidPositions(Vector3 current, TileWorld map)
    {
        List<Vector3> validPositions = new List<Vector3>();
        for (int j = -1; j <= 1; j++)
        {
            for (int i = -1; i <= 1; i++)
            {
                if (i != 0 || j != 0)
                {
                    if (j == 0 || i == 0)		// Only adjacent (diagonals are harder to deal with)...
                    {
                        // Note that x takes j and y takes i; since only orthogonal offsets are
                        // kept, the set of positions comes out the same.
                        Vector3 test = new Vector3(j, i);
                        test += current;
                        // Now check if it's valid...
                        bool valid = false;
                        TileContainer container = map.Tiles.Get((int)test.x, (int)test.y);
                        if (container != null)
                        {
                            TileEntity tileEnt = container.GetWallOrBuildingOrObstacle();       // OK so effectively this could find empty spaces in walls, buildings and obstacles - effectively sweeping all that crap out...
                            valid = tileEnt == null;
                        }

                        if (valid)
                            validPositions.Add(test);
                    }
                }
            }
        }
        return validPositions;
    }

    /// <summary>
    /// Picks a random tile in the 15-tile band of the given corner and retries up to 30 more times.
    /// The success flag reports whether the last pick is clear for the conga.
    /// </summary>
    Vector3 FindEmptySquare(TileWorld map, int corner, out bool success)
    {
        // Iterate the map map up to a point to find an empty space, a little redundant as to why players don't have their tented spots arranged like this - hmm...
        int attempt = 0;
        int corderWidth = 15;
        int mapLimits = map.Setup.Width + 2;			// Edges of our world plus the 'invalid' edge (zero)...

        // Corner 0's first pick can start at -1, but its retries use the 5..15 range.
        int xPos = map.Random.Range(-1, corderWidth);
        int yPos = map.Random.Range(-1, corderWidth);

        if (corner == 1)
        {
            xPos = map.Random.Range(mapLimits - corderWidth, mapLimits);
            yPos = map.Random.Range(5, corderWidth);
        }
        else if (corner == 2)
        {
            xPos = map.Random.Range(mapLimits - corderWidth, mapLimits);
            yPos = map.Random.Range(mapLimits - corderWidth, mapLimits);
        }
        else if (corner == 3)
        {
            xPos = map.Random.Range(5, corderWidth);
            yPos = map.Random.Range(mapLimits - corderWidth, mapLimits);
        }

        while (!map.Tiles.TileIsClearForConga(xPos, yPos) && attempt < 30)
        {
            xPos = map.Random.Range(5, corderWidth);
            yPos = map.Random.Range(5, corderWidth);

            if (corner == 1)
            {
                xPos = map.Random.Range(mapLimits - corderWidth, mapLimits);
                yPos = map.Random.Range(5, corderWidth);
            }
            else if (corner == 2)
            {
                xPos = map.Random.Range(mapLimits - corderWidth, mapLimits);
                yPos = map.Random.Range(mapLimits - corderWidth, mapLimits);
            }
            else if (corner == 3)
            {
                xPos = map.Random.Range(5, corderWidth);
                yPos = map.Random.Range(mapLimits - corderWidth, mapLimits);
            }

            attempt++;
        }

        success = map.Tiles.TileIsClearForConga(xPos, yPos);
        return new Vector3(xPos, yPos);
    }
}
