/*
 * Places junction pillars on a large wall, one for each direction in which the wall has a
 * neighbouring wall, and keeps them on the ground while the wall is dragged in the canvas setup.
 * UpdateVisuals runs at init and whenever the wall count changes, reusing pillars by slot and
 * destroying extras. LateUpdate acts only when a selectable was captured: while the wall moves, or
 * after a Moved event, it refreshes this wall and three neighbour positions and grounds the
 * pillars. HandleMoved sets the flag that LateUpdate consumes.
 */
using com.torvinex.wolf.config;
using System.Collections.Generic;
using UnityEngine;

public class DualWallViewComponent : ViewComponent
{
    private const float AlphaWhenTroop = 0.5f;

    public DualWallJunction junctionPrefab;

    private EntityLargeWall wallEntity;
    private EntitySelectable selectable;

    private bool wasMoving;
    private bool wasMoved;
    /// <summary>
    /// Pillar slots; PillarTowards reuses the entry at a given index before creating a new one.
    /// </summary>
    private List<DualWallJunction> pillers = new List<DualWallJunction>(3);
    /// <summary>
    /// Last frame's position, compared in LateUpdate to detect any movement of the transform.
    /// </summary>
    private Vector3 lastPosition;

    private void Awake()
    {
    }

    public void PrepareForPortrait(BuildingTemplate building)
    {
        // The portrait shows two fixed pillars in slots 0 and 1 without consulting a wall entity.
        PillarTowards(DualWallDirection.Top1, 0);
        PillarTowards(DualWallDirection.Right1, 1);
    }

    public void PrepareFor3DPortrait(BuildingTemplate building)
    {
        PrepareForPortrait(building);
        this.transform.localPosition += new Vector3(.75f, 0f, -.75f);
    }

    public override void OnInit()
    {
        // Without an EntityLargeWall, no events are subscribed and no pillars are built.
        wallEntity = Entity.FindComponent<EntityLargeWall>();

        if (wallEntity != null)
        {
            wallEntity.WallsCountChanged += UpdateVisuals;
            UpdateVisuals();
            Entity.Position.Moved += HandleMoved;

            // The selectable is captured only in the canvas setup; elsewhere LateUpdate only
            // records the position.
            if (Entity.World.Setup is CanvasWorldSetup)
            {
                selectable = Entity.Selectable;
            }
            if (!GameFeatures.Instance.Display_Walls)
            {
                // Hidden after subscribing, so wall-count events still reach UpdateVisuals.
                this.gameObject.SetActive(false);
            }
        }
 
    }

    private void LateUpdate()
    {
        if (selectable != null && wallEntity != null)
        {
            var moving = selectable.Moving;
            if (moving || wasMoved)
            {
                // Self building
                wallEntity.UpdateIfRequired();

                // Neighbours
                var tp = Entity.Position.Tile;
                // Neighbours are refreshed at tile offsets (0,-2), (2,-1) and (3,1) from this
                // wall.
                TryUpdateWallAt(tp.x, tp.y - 2);
                TryUpdateWallAt(tp.x + 2, tp.y - 1);
                TryUpdateWallAt(tp.x + 3, tp.y + 1);

                PutWallsOnGround();

                // The Moved flag is consumed so that a single move refreshes only once after the
                // drag ends.
                wasMoved = false;
            }
            else if (wasMoving)
            {
                // On the first frame after a drag stops, refreshes once more and resets the
                // pillars' local height.
                wallEntity.UpdateIfRequired();
                RestoreWallFlight();
            }

            wasMoving = moving;

            if(lastPosition != transform.position)
            {
                PutWallsOnGround();
            }
        }

        // Recorded every frame, even when no selectable was captured.
        lastPosition = transform.position;
    }

    public override void OnRelease()
    {
        if (wallEntity != null)
        {
            wallEntity.WallsCountChanged -= UpdateVisuals;
        }

        if (Entity != null)
        {
            Entity.Position.Moved -= HandleMoved;
        }
    }

    private void HandleMoved(EntityPosition pos)
    {
        wasMoved = true;
    }

    private void UpdateVisuals()
    {
        // Guards against wall-count events that arrive after the component is destroyed.
        if (!this)
        {
            return;
        }

        if (wallEntity != null)
        {
            var currentPiller = 0;
            var allDirections = EntityLargeWall.AllWallDirections;
            // Walks the directions from last to first, giving each present wall the next slot. For
            // example, with walls in 2 directions and 4 existing pillars, slots 2 and 3 are
            // destroyed below.
            for (int i = allDirections.Length - 1; i >= 0; --i)
            {
                var dir = allDirections[i];
                if (wallEntity.GetWall(dir) != null)
                {
                    PillarTowards(allDirections[i], currentPiller++);
                }
            }

            while (pillers.Count > currentPiller)
            {
                Destroy(pillers[currentPiller].gameObject);
                pillers.RemoveAt(currentPiller);
            }
        }

        if(selectable != null)
        {
            // A selected wall keeps its pillars at ground level.
            if(selectable.Selected)
            {
                PutWallsOnGround();
            }
        }
    }

    /// <summary>
    /// Reuses or instantiates the pillar for the slot, parents it here at the local origin with
    /// unit scale, and turns it to face the direction's x/y offset in the xz plane; an offset of
    /// (1,0) would face +x.
    /// </summary>
    private void PillarTowards(DualWallDirection dir, int pillersIndex)
    {
        int ox = EntityLargeWall.GetWallOffsetX(dir);
        int oy = EntityLargeWall.GetWallOffsetY(dir);

        DualWallJunction piller;
        if (pillersIndex < pillers.Count)
        {
            piller = pillers[pillersIndex];
        }
        else
        {
            var pillerObj = ResourceLoader.Instantiate(junctionPrefab.gameObject) as GameObject;
            piller = pillerObj.GetComponent<DualWallJunction>();
            pillers.Add(piller);
        }

        // Only the four directions listed in ShouldStretch show the extension.
        piller.SetExtensionShown(ShouldStretch(dir));
        piller.gameObject.SetActive(true);
        Transform p = piller.transform;
        p.parent = transform;
        p.localPosition = Vector3.zero;
        p.localScale = Vector3.one;
        p.rotation = Quaternion.LookRotation(new Vector3(ox, 0f, oy));
    }

    private bool ShouldStretch(DualWallDirection dir)
    {
        switch (dir)
        {
            case DualWallDirection.Top2:
            case DualWallDirection.TopRight:
            case DualWallDirection.Right2:
            case DualWallDirection.BottomRight:
                return true;
            default:
                return false;
        }
    }


    private void TryUpdateWallAt(int x, int y)
    {
        var tc = Entity.Tiles.Get(x, y);
        // The tile may be absent or empty, in which case nothing is refreshed.
        if (tc != null && tc.GetContainedBuilding() != null)
        {
            var te = tc.GetContainedBuilding();
            // Only walls on the same upgrade path as this one are refreshed.
            if (te.TemplateAsBuilding.buildingUpgradePath == wallEntity.TemplateAsBuilding.buildingUpgradePath)
            {
                var wall = te.FindComponent<EntityLargeWall>();
                if (wall != null)
                {
                    wall.UpdateIfRequired();
                }
            }
        }
    }

    private void PutWallsOnGround()
    {
        foreach(var piller in pillers)
        {
            var position = piller.transform.position;
            // Sets world y to 0, so the pillars sit on the ground wherever the parent is.
            if(position.y != 0f)
            {
                position.y = 0f;
                piller.transform.position = position;
            }
        }
    }

    private void RestoreWallFlight()
    {
        foreach (var piller in pillers)
        {
            // Sets local y to 0 instead, so the pillars follow the parent's height again.
            var position = piller.transform.localPosition;
            if (position.y != 0f)
            {
                position.y = 0;
                piller.transform.localPosition = position;
            }
        }
    }
}
