/*
 * Base navigation for villagers driven by coroutine tasks. SetParent turns off auto-cast, zeroes
 * threat and follows the editor's edit mode. While editing, villagers inside the canvas bounds
 * walk, faster, to the nearest village edge; otherwise the subclass's MainTaskLoop runs. Tasks are
 * swapped only through ReplaceTask, which stops the running one. The path list is consumed front
 * to back by FollowPathTask, one node per target.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf.config;

public abstract class VillagerNav : EntityNavigation
{
    protected WorldEditor editor;
    protected List<Vector3> path = new List<Vector3>();

    protected TileTask task;

    private bool editModeTask;
    /// <summary>
    /// Added when an edit task starts and removed when it stops; the editModeTask flag keeps the
    /// multiplier from drifting.
    /// </summary>
    protected float EditModeWalkSpeedIncrease = 0.2f;
    protected abstract IEnumerator MainTaskLoop();

    public override void SetParent(TileEntity parent)
    {
        base.SetParent(parent);
        Abilities.CanAutoCast = false;
        Status.Threat = 0;
        editor = World.Editor;
        if (editor != null)
        {
            editor.EditModeChanged += HandleEditModeChange;
            // Applies the current mode at once so the villager starts with a task.
            HandleEditModeChange(editor.EditMode);
        }
        else
        {
            HandleEditModeChange(false);
        }
    }

    public override void OnRemoved()
    {
        base.OnRemoved();
        if (editor != null)
        {
            editor.EditModeChanged -= HandleEditModeChange;
        }
    }

    protected bool HasTask()
    {
        return task != null && !task.Ended;
    }

    protected bool IsInMainBitOfCanvas()
    {
        int offset = World.Tiles.OriginOffset;
        // Bounds reach OriginOffset past each side. With a width of 40 and an offset of 5, x must
        // lie in [-5, 45).
        return CenterPosition.x >= -offset && CenterPosition.x < World.Setup.Width + offset &&
               CenterPosition.y >= -offset && CenterPosition.y < World.Setup.Height + offset;
    }

    private void HandleEditModeChange(bool editMode)
    {
        if (editMode && !editModeTask && IsInMainBitOfCanvas())
        {
            StartEditModeTask();
        }
        else if (task == null || editModeTask)
        {
            StopEditModeTask();
        }
    }

    protected void StartEditModeTask()
    {
        if (!editModeTask)
        {
            WalkSpeedMultiplier += EditModeWalkSpeedIncrease;
        }
        StopTravelling();
        ReplaceTask(EditModeTask());
        editModeTask = true;
    }

    protected void StopEditModeTask()
    {
        if (editModeTask)
        {
            WalkSpeedMultiplier -= EditModeWalkSpeedIncrease;
        }
        StopTravelling();
        ReplaceTask(MainTaskLoop());
        editModeTask = false;
    }

    public void ReplaceTask(IEnumerator newTask)
    {
        if (task != null && !task.Ended)
        {
            task.Stop();
        }

        task = StartTask(newTask);
    }

    protected IEnumerator FollowPathTask()
    {
        while (path.Count > 0)
        {
            SetNextPathNode();
            // Each popped node is driven every frame until reached, with Travelling set each
            // frame.
            while (!ReachedTargetPosition())
            {
                ApplyNavigation(World.TickDeltaTime);
                Travelling = true;
                yield return null;
            }
        }
        path.Clear();
        Travelling = false;
    }

    protected void SetNextPathNode()
    {
        if (path.Count > 0)
        {
            var p = path[0];
            path.RemoveAt(0);
            SetTravelTarget(p);
        }
    }

    protected void SetPathTo(Vector3 targetPos, float radius)
    {
        SetPathTo(new Vector2(targetPos.x, targetPos.y), radius);
    }

    protected void SetPathTo(Vector2 targetPos, float radius = 0.05f)
    {
        this.path.Clear();
        var controls = new CritterPathFinderControls(Entity);
        controls.GoalRange = radius;
        var path = World.Tiles.FindPath(CenterPosition, targetPos, controls);
        if (path != null)
        {
            // Starts at index 1, skipping the first node returned by the path finder.
            for (int i = 1, n = path.Count; i < n; ++i)
            {
                this.path.Add(new Vector3(path[i].x, path[i].y));
            }
        }
    }

    protected IEnumerator TravelTask(float x, float y, float z = 0)
    {
        path.Clear();
        path.Add(new Vector3(x, y, z));
        yield return FollowPathTask();
    }

    protected IEnumerator PathToPositionTask(float x, float y, float radius = 0.05f)
    {
        // Checks once per frame until the tiles allow a path search.
        while (!Tiles.HasCycleToPathFind())
        {
            yield return null;
        }
        SetPathTo(new Vector2(x, y), radius);
        yield return FollowPathTask();
    }

    protected AbilityTemplate WorkingAbilityTemplate
    {
        get
        {
            return Config.Shared.GetAbilityById("villagerInspection");
        }
    }
    
    private void SetPathToClosestEdgeOfVillage()
    {
        var v = new Vector3(World.Setup.Width, World.Setup.Height) * 0.5f;
        var dir = CenterPosition - v;
        var start = new Vector2(CenterPosition.x, CenterPosition.y);
        var end = start;
        var off = Tiles.OriginOffset;
        var rand = World.UnSyncedRandom.Range(0.5f, off);
        // Exits along the axis where the villager is farthest from the centre. With a 40x30
        // village, a villager at (35,18) has a dir of (15,3) and so leaves through the right edge,
        // from x 39 to 40 plus a random 0.5 to offset.
        if (Mathf.Abs(dir.x) < Mathf.Abs(dir.y))
        {
            start.x = end.x = Mathf.Clamp(start.x, 0, World.Setup.Width - 1);
            start.y = dir.y < 0 ? 0 : World.Setup.Height - 1;
            end.y = dir.y < 0 ? -rand : World.Setup.Height + rand;
        }
        else 
        {
            start.y = end.y = Mathf.Clamp(start.y, 0, World.Setup.Height - 1);
            start.x = dir.x < 0 ? 0 : World.Setup.Width - 1;
            end.x = dir.x < 0 ? -rand : World.Setup.Width + rand;
        }
        SetPathTo(start, 0);
        // The final off-map point is appended after the pathed route, so the last leg goes
        // straight there.
        path.Add(end);
    }
    
    protected virtual IEnumerator EditModeTask()
    {
        SetPathToClosestEdgeOfVillage();
        yield return FollowPathTask();
        var rand = World.UnSyncedRandom;
        // After arriving, faces a random vector with positive x and negative y.
        Position.FaceVector(new Vector3(rand.Range(1f, 5f), -rand.Range(1f, 5f)), false);
    }

    public override bool Travelling
    {
        // Reports not travelling while Busy.
        get { return base.Travelling && !Busy; }
    }
}
