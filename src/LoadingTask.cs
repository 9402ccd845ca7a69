/*
 * Base class for a sequenced loading step. StartLoad runs a coroutine that takes a screen
 * transition lock, waits for its dependencies, runs the subclass's Load enumeration, marks the
 * task complete and releases the lock. Progress and status text are exposed with change events so
 * that a loading display can follow them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract class LoadingTask : MonoBehaviour
{
    public IEnumerator Task;
    public float TaskWeight = 524288f;

    private Transition.Lock transitionLock = null;
    public readonly List<LoadingTask> Dependencies = new List<LoadingTask>();

    public event Action ProgressUpdated;
    public event Action TextUpdated;

    public float Progress { get; private set; }
    public bool Running { get; private set; }
    public string Text { get; private set; }

    public Coroutine StartLoad()
    {
        return StartCoroutine(LoadTask());
    }

    private IEnumerator LoadTask()
    {
        AcquireTransition();

        // A dependency that is never started keeps its Progress below 1, so this task then waits
        // indefinitely.
        while ( Dependencies.Any( dep => dep.Running || dep.Progress < 1f ) )
            yield return null;

        Logger.InfoCh( LogChannels.Loading, "Running task " + GetType().Name );
        Running = true;
        // Each value that Load yields must be null or a YieldInstruction, because the foreach
        // casts it.
        foreach ( YieldInstruction y in Load( ) ) yield return y;
        Running = false;
        // Completion forces progress to 1 directly, without raising ProgressUpdated.
        Progress = 1f;

        ReleaseTransition();

        Logger.InfoCh( LogChannels.Loading, "Finished task " + GetType().Name );
    }

    protected abstract IEnumerable Load();

    protected void AcquireTransition()
    {
        if ( transitionLock == null )
            transitionLock = Transition.Show( TransitionType.Default );
    }

    protected void ReleaseTransition()
    {
        if ( transitionLock != null )
        {
            transitionLock.Release( );
            transitionLock = null;
        }
    }

    protected void AddProgress( float delta)
    {
        SetProgress(Progress+delta);
    }

    protected void SetProgress(float progress)
    {
        Progress = progress;
        if ( ProgressUpdated != null ) ProgressUpdated();
    }

    protected void SetText(string text)
    {
        Text = text;
        if ( TextUpdated != null ) TextUpdated();
    }
}
