/*
 * Keeps an entity's view alive after the entity is removed, so its effects can fade out. Removable
 * returning false keeps the view system from taking it away at once. On the entity's Removed
 * event, listed emitters stop emitting and listed objects are hidden. A coroutine then waits a
 * fixed delay, and optionally until every listed particle system is dead. Finally the object goes
 * back to its pool with the rules undone, or it is destroyed.
 */
using System;
using System.Collections;
using UnityEngine;

public class GracefulViewComponent : ViewComponent
{
    [SerializeField]
    private ParticleSystem[] emittersToStopWhenRemoved;
    [SerializeField]
    private bool destroyAfterAllParticlesAreDead;
    [SerializeField]
    private GameObject[] objectsToHideWhenRemoved;
    [SerializeField]
    private float secondsUntilDestruction;
    private PooledObject pooled;

    public override bool Removable
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// invert true turns emission on and shows the objects, false stops and hides them; null array
    /// entries are skipped.
    /// </summary>
    private void ApplyRules(bool invert)
    {
        if (this.emittersToStopWhenRemoved != null)
        {
            for (int i = 0; i < this.emittersToStopWhenRemoved.Length; i++)
            {
                ParticleSystem emitter = this.emittersToStopWhenRemoved[i];
                if (emitter != null)
                {
                    ParticleUtil.SetEmissionEnabled(emitter, invert);
                }
            }
        }
        if (this.objectsToHideWhenRemoved != null)
        {
            for (int i = 0; i < this.objectsToHideWhenRemoved.Length; i++)
            {
                GameObject obj = this.objectsToHideWhenRemoved[i];
                if (obj != null)
                {
                    obj.SetActive(invert);
                }
            }
        }
    }

    private void EntityRemoved(TileEntity obj)
    {
        // Unsubscribing makes this a one-shot handler.
        base.Entity.Removed -= new Action<TileEntity>(this.EntityRemoved);
        // A coroutine cannot be started on an inactive GameObject, so the object is activated
        // first.
        base.gameObject.SetActive(true);
        this.ApplyRules(false);
        base.StartCoroutine(this.WaitForDestruction());
    }

    public override void OnInit()
    {
        base.OnInit();
        if (base.Entity != null)
        {
            base.Entity.Removed += new Action<TileEntity>(this.EntityRemoved);
        }
    }

    private void Start()
    {
        this.pooled = base.GetComponent<PooledObject>();
    }

    private IEnumerator WaitForDestruction()
    {
        yield return new WaitForSeconds(this.secondsUntilDestruction);
        // Null entries count as dead; with no array or the flag off, the loop is skipped.
        while (this.destroyAfterAllParticlesAreDead && (this.emittersToStopWhenRemoved != null) && !Array.TrueForAll<ParticleSystem>(this.emittersToStopWhenRemoved, delegate (ParticleSystem a) {
            return ((a == null) || !a.IsAlive());
        }))
        {
            yield return null;
        }
        if (this.pooled != null)
        {
            // Restores emitters and objects so the pooled instance looks right when it is reused.
            this.ApplyRules(true);
            this.pooled.Release();
        }
        else
        {
            UnityEngine.Object.Destroy(base.gameObject);
        }
    }
}
