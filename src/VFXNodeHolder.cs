/*
 * Keeps a serialized list of effect nodes free of duplicates, using a lazily built set for
 * membership checks alongside the list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class VFXNodeHolder : MonoBehaviour {
    [SerializeField]
    private List<GameObject> fxNodes;
    private HashSet<GameObject> fxNodeSet;

    /// <summary>
    /// Built from the list on first use, so it also covers nodes that came from serialization.
    /// </summary>
    private HashSet<GameObject> FxNodeSet 
    {
        get {
            if (fxNodeSet == null)
            {
                fxNodeSet = new HashSet<GameObject>(fxNodes);
            }
            return fxNodeSet;
        }
    }
	
    /// <summary>
    /// Exposes the backing list itself; AddFxNode is what keeps list and set in step.
    /// </summary>
    public ICollection<GameObject> FxNodes
    {
        get {
            return fxNodes;
        }
    }
	
    public void AddFxNode(GameObject fxNode)
    {
        if (!FxNodeSet.Contains(fxNode))
        {
            fxNodes.Add(fxNode);
            FxNodeSet.Add(fxNode);
        }
    }
	
    public void AggregateHolder(VFXNodeHolder other)
    {
        // Merging a holder into itself is skipped.
        if (other != this)
        {
            foreach (GameObject fxNode in other.fxNodes)
            {
                AddFxNode(fxNode);
            }
        }
    }
	
    public static VFXNodeHolder Create(GameObject go, IEnumerable<GameObject> fxNodes)
    {
        VFXNodeHolder nodeHolder = go.AddComponent<VFXNodeHolder>();
        nodeHolder.fxNodes = new List<GameObject>(fxNodes);
        return nodeHolder;
    }
}
