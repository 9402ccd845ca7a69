/*
 * Runs coroutine-style tasks tied to tile entities, advanced once per world tick. A task steps its
 * IEnumerator, and a yielded number, enumerator or task becomes a child it waits on before
 * stepping again. A task ends when its enumerator finishes, when Stop is called, or when its
 * entity is removed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class WorldTasksRunner : TileWorldComponent
{
    readonly List<TileTask> Tasks = new List<TileTask>();

    public WorldTasksRunner()
    {
    }

    public TileTask Start(TileEntity entity, IEnumerator enumerator)
    {
        var task = new TileTask(entity, enumerator, this);
        Tasks.Add(task);
        return task;
    }

    public override void Tick(float deltaTime)
    {
        base.Tick(deltaTime);
        // Ticks a snapshot, so tasks started during this pass first run next tick; ended or
        // stopped ones are dropped after.
        foreach (var t in Tasks.ToArray()) t.Tick();
        Tasks.RemoveAll(t => t.Ended);
    }
}

public class TileTask
{
    public bool PauseWhenBusy;

    IEnumerator Enumerator;
    TileTask Child;

    // parent is an entity, or worldtaks runner
    public TileTask(TileEntity entity, IEnumerator enumerator, object parent)
    {
        this.Entity = entity;
        this.Enumerator = enumerator;
        this.Parent = parent;
    }

    public TileEntity Entity { get; private set; }
    public bool Ended { get; private set; }
    public object Parent { get; private set; }

    public bool Tick()
    {
        Ended |= Entity.IsRemoved;
        if (Ended)
        {
            return true;
        }
        // The child is not advanced either, so waits stall while the entity is busy.
        if (PauseWhenBusy && Entity.Status.Busy)
        {
            return false;
        }

        if (Child != null)
        {
            // A yielded TileTask keeps its own parent, which ticks it; this task only waits for it
            // to end.
            if (Child.Parent == this && !Child.Ended)
            {
                Child.Tick();
            }
            if (Child.Ended)
            {
                Child = null;
            }
        }
        // After a child ends, the enumerator steps in that same tick.
        if (Child == null)
        {
            if (Enumerator.MoveNext())
            {
                object cur = Enumerator.Current;
                // Null or an unsupported value sets no child, so the task steps again next tick.
                if (cur != null)
                {
                    if (cur is float)
                    {
                        Child = new TileTask(Entity, Wait((float)cur), this);
                    }
                    else if (cur is Double)
                    {
                        Child = new TileTask(Entity, Wait((float)(Double)cur), this);
                    }
                    else if (cur is Int32)
                    {
                        Child = new TileTask(Entity, Wait((int)cur), this);
                    }
                    else if (cur is IEnumerator)
                    {
                        Child = new TileTask(Entity, (IEnumerator)cur, this);
                    }
                    else if (cur is TileTask)
                    {
                        Child = (TileTask)cur;
                    }
                    else
                    {
                        Logger.ErrorCh("tileworld", ErrorCodes.TileWorld, "Unsupported TileTask yield return type " + cur + " (" + cur.GetType().Name + ")");
                    }
                }
            }
            else
            {
                Ended = true;
            }
        }
        return Ended;
    }

    /// <summary>
    /// E.g. 1 second at 0.25 per tick yields four times, then ends on the fifth tick, when the
    /// parent resumes; zero or less ends at once.
    /// </summary>
    IEnumerator Wait(float seconds)
    {
        while (seconds > 0)
        {
            seconds -= Entity.World.TickDeltaTime;
            yield return null;
        }
    }

    public void Stop()
    {
        Ended = true;
    }
}
