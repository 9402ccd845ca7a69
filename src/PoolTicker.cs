/*
 * A singleton, created lazily and kept across scene loads, that ticks registered pools in
 * round-robin order, one pool per frame, and drops pools that have been destroyed.
 */
using System.Collections.Generic;

public class PoolTicker : UnityEngine.MonoBehaviour
{
    private static PoolTicker instance;

    public static PoolTicker Instance
    {
        get
        {
            if (instance == null)
            {
                instance = (new UnityEngine.GameObject("PoolTicker")).AddComponent<PoolTicker>();
            }
            return instance;
        }
    }

    private List<Pool> pools = new List<Pool>();
    private int currentPoolIndex;

    void Awake()
    {
        UnityEngine.Object.DontDestroyOnLoad(gameObject);
    }

    public void RegisterPool(Pool pool)
    {
        pools.Add(pool);
    }

    private void Update()
    {
        if (currentPoolIndex < pools.Count)
        {
            Pool pool = pools[currentPoolIndex];
            if (pool == null)
                pools.RemoveAt(currentPoolIndex);
            else
                pool.Tick();

            // The index moves on even after a removal, so the pool shifted into the removed slot
            // waits a round. For example, with 3 pools and index 1 removed, the count drops to 2
            // and the index goes to 0.
            currentPoolIndex = (pools.Count > 0) ? ((currentPoolIndex + 1) % pools.Count) : 0;
        }
    }

}
