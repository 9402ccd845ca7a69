/*
 * Flying movement built on the pathed base. Paths are straight segments with no obstacle search.
 * Vertical velocity steers the entity toward the cruise height, then down to the troop's flight
 * height as the path end nears. Speed and height come from a TechniqueAir template or from
 * SetData.
 */
using UnityEngine;
using System.Collections.Generic;
using com.torvinex.wolf.config;

public class VehicleSubNavigationAir : VehicleSubNavigationPathed
{
    public VehicleSubNavigationAir()
    {

    }

    override public void SetTechnique(TechniqueTemplate tech)
    {
        if (tech is TechniqueAir)
        {
            TechniqueAir air = tech as TechniqueAir;
            carSpeed = air.moveSpeed;
            range = 0.0f;
            height = air.flightHeight;
        }
    }

    public void SetData(float speed, float flyHeight)
    {
        carSpeed = speed;
        height = flyHeight;
    }

    protected override List<Vector2> FindPath(Vector2 start, Vector2 end, bool append)
    {
        // When appending, only the new end point is returned; a fresh path gets both start and
        // end.
        if (append)
        {
            List<Vector2> vectorPath = new List<Vector2>();
            vectorPath.Add(end);
            return vectorPath;
        }

        List<Vector2> vec2List = new List<Vector2>();
        vec2List.Add(start);
        vec2List.Add(end);
        return vec2List;
    }

    protected override void DoPathPreSmoothing(List<Vector2> pathList)
    {
        //noop
    }

    protected override bool DoTranslation(Vector3 velocity)
    {
        entity.Position.Translate(velocity);
        return false;
    }

    protected override float AddPathSteps(List<Vector2> newPath, Vector2[] pathArray, int index, float carryOver)
    {
        // Samples the spline segment between parameters index-1 and index at steps of one world
        // unit, carrying the leftover into the next segment. Example: a segLength of 2.5 with
        // carryOver 0.3 adds points at 0.3, 1.3 and 2.3, then returns 0.8.
        Vector2 left = Spline.CatmullRom(pathArray, index - 1f);
        Vector2 right = Spline.CatmullRom(pathArray, (float)index);
        Vector2 delta = right - left;

        float segLength = delta.magnitude;
        float offset = carryOver;
        while (offset < segLength)
        {
            newPath.Add(Spline.CatmullRom(pathArray, index - 1f + offset / segLength));
            offset += 1f;
        }
        float newCarryOver = offset - segLength;
        return newCarryOver;
    }

    protected override Vector3 ModifyVelocity(Vector3 vel, float deltaTime)
    {
            
        float height = this.height;
        if (this.landing)
        {
            height = TroopUtils.GetFlightHeight(entity.TemplateAsTroop);
        }
        else if (this.path != null)
        {
            // Remaining path length divided by speed gives the time left. Descent starts when that
            // drops below a tenth of the height gap. Example: cruise 10 and flight height 2
            // trigger at 0.8. The landing flag then stays set.
            float remaining = path.Length - this.timeAlongPath;
            remaining /= this.carSpeed;
            if (remaining < (0.1f * (height - TroopUtils.GetFlightHeight(entity.TemplateAsTroop))))
            {
                height = TroopUtils.GetFlightHeight(entity.TemplateAsTroop);
                this.landing = true;
            }
        }


        Vector3 entityPos = this.entity.CenterPosition;

        float deltaZ = height - entityPos.z;

        // Limits the vertical change to 10 units per unit time; a deltaTime of 0.1 allows ±1.
        deltaZ = Mathf.Clamp(deltaZ, -10 * deltaTime, 10 * deltaTime);

        vel.z = deltaZ;
        return vel;
    }

    public bool TargetReached()
    {
        // True once progress reaches the last path index.
        return this.path != null && this.timeAlongPath >= this.path.Length - 1;
    }

    private float height;
    private bool landing = false;
}
