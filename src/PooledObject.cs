/*
 * Component added to each pooled instance. Release calls the OnReleased subscribers, which include
 * the owning Pool's Release, and Awake caches child Animation components, including inactive ones.
 */
using System;
using UnityEngine;

public sealed class PooledObject : MonoBehaviour
{
    private Action<PooledObject> _onReleased;
    public event Action<PooledObject> OnReleased
    {
        add
        {
            _onReleased += value;
        }
        remove
        {
            _onReleased -= value;
        }
    }

    public Animation[] Animations { get; private set; }

    void Awake()
    {
        this.Animations = gameObject.GetComponentsInChildren<Animation>(true);
    }

    void Start()
    {
    }

    public void Release()
    {
        if (_onReleased != null)
        {
            _onReleased(this);
        }
    }
}
