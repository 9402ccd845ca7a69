/*
 * Pools GameObjects, each carrying a PooledObject and cloned from a template or created empty.
 * Allocate creates inactive children and queues them as available. Get dequeues one and marks it
 * used, and when the queue is empty it either returns null or grows, depending on the policy.
 * Calling PooledObject.Release deactivates the object and queues it again. Init is private, so
 * only Create sets the template; with SmoothGrowth, instances still pending are built later
 * through Tick, which PoolTicker drives.
 */
using System.Collections.Generic;
using System;
using System.Collections;

public sealed class Pool : UnityEngine.MonoBehaviour
{
    [NonSerialized]
    public int GrowthAmount = 3;
    [NonSerialized]
    public int FramesBetweenSmoothAllocations = 5;

    private const int ALLOCATIONS_PER_FRAME = 20; //Async pool allocation allocates 20 pool items per frame

    public enum EEmptyPoolPolicy
    {
        ReturnNothing,
        Grow,
    }

    private const bool Used = true;
    private Dictionary<PooledObject, bool> pooledObjects = new Dictionary<PooledObject, bool>();
    private Queue<PooledObject> availableObjects = new Queue<PooledObject>();
    private UnityEngine.GameObject template;
    private int pendingAllocations;
    public EEmptyPoolPolicy EmptyPoolPolicy { get; set; }
    public bool SmoothGrowth { get; set; }

    public int NumInstancesLeft { get { return availableObjects.Count; } }
    public int Count { get; private set; }
    public Action<PooledObject> Constructor { get; set; }

    private void Awake()
    {
        PoolTicker.Instance.RegisterPool(this);
    }

    private void Init(UnityEngine.GameObject template)
    {
        this.template = template;
    }

    public void Allocate(int count)
    {
        // Running the same iterator to completion makes this synchronous: the yields are skipped
        // and every instance exists on return.
        var task = Allocate_Task(count);
        while (task.MoveNext())
        {

        }
    }

    public UnityEngine.Coroutine AllocateAsync(int count)
    {
        return StartCoroutine(Allocate_Task(count));
    }

    private IEnumerator Allocate_Task(int count)
    {
        // Count is raised by the full amount before any instance is created.
        Count += count;
        for (int i = 0; i < count; ++i)
        {
            UnityEngine.GameObject pooledGO = template != null
                ? (UnityEngine.GameObject)ResourceLoader.Instantiate(template)
                : new UnityEngine.GameObject();
            // The instance stays active while Constructor runs and is deactivated right after.
            pooledGO.SetActive(Used);
            pooledGO.transform.parent = this.transform;

            PooledObject pooled = pooledGO.AddComponent<PooledObject>();
            pooled.OnReleased += Release;
            pooledObjects.Add(pooled, false);
            availableObjects.Enqueue(pooled);

            if (Constructor != null)
            {
                Constructor(pooled);
            }

            pooled.gameObject.SetActive(false);

            // The loop yields after the items at i = 0, 20, 40 and so on. AllocateAsync(45)
            // therefore builds 1 item, then 20, then 20, then the last 4 across frames.
            if ((i % ALLOCATIONS_PER_FRAME) == 0)
            {
                yield return null;
            }
        }
    }

    private void ConsumePendingAllocation()
    {
        Allocate(1);
        pendingAllocations--;
    }

    public PooledObject Get(int recursionCount = 0)
    {
        if (NumInstancesLeft == 0)
        {
            switch (EmptyPoolPolicy)
            {
                case EEmptyPoolPolicy.ReturnNothing:
                    return null;

                case EEmptyPoolPolicy.Grow:
                    {
                        if (SmoothGrowth)
                        {
                            // pendingAllocations is set rather than increased, and one allocation
                            // is consumed at once. With GrowthAmount 3, one instance is ready now
                            // and two are left for Tick.
                            pendingAllocations = GrowthAmount;
                            ConsumePendingAllocation();
                        }
                        else
                        {
                            Allocate(GrowthAmount);
                        }
                    }
                    break;
            }
        }

        // Unity's == null is true for an object destroyed with its scene. Such entries are dropped
        // by retrying, up to 10 times, before null is returned.
        PooledObject instance = availableObjects.Dequeue();
        if (instance == null)
        {
            //Instance may be null because the pooled object got destroyed via scene change. 
            //Just retry.
            return (recursionCount < 10) ? Get(recursionCount + 1) : null;
        }
        // true marks the instance as handed out and false as available; Release sets it back to
        // false.
        pooledObjects[instance] = true;
        return instance;
    }

    private void Release(PooledObject pooledInstance)
    {
        pooledInstance.gameObject.SetActive(false);
        pooledObjects[pooledInstance] = false;
        availableObjects.Enqueue(pooledInstance);
    }

    public bool IsContained(PooledObject pooledInstance)
    {
        return pooledObjects.ContainsKey(pooledInstance);
    }

    public void Tick()
    {
        // This runs only on frames divisible by FramesBetweenSmoothAllocations. PoolTicker calls
        // one pool per frame, so a pool consumes a pending allocation only when its turn falls on
        // such a frame.
        if (pendingAllocations > 0 && (UnityEngine.Time.frameCount % FramesBetweenSmoothAllocations == 0))
        {
            ConsumePendingAllocation();
        }
    }

    public static Pool Create(UnityEngine.GameObject template, UnityEngine.Transform parent = null)
    {
        // The GameObject is named "pool_" plus the template's name, or just "pool_" when there is
        // no template.
        var pool = new UnityEngine.GameObject("pool_" + (template ? template.name : string.Empty)).AddComponent<Pool>();
        pool.transform.parent = parent;
        pool.Init(template);
        return pool;
    }
}
