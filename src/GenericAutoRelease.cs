/*
 * Keeps one loaded resource on a sibling component and returns it to ResourceLoader when it is
 * replaced, when the component is destroyed, or once ShouldDestroy reports in Update that the
 * container no longer uses it.
 */
using UnityEngine;

public abstract class GenericAutoRelease<RESOURCETYPE, CONTAINERTYPE> : BaseAutoRelease 
	where RESOURCETYPE : Object
	where CONTAINERTYPE : Component
{
	protected RESOURCETYPE resource;
	protected CONTAINERTYPE container;
	
	protected abstract void SetOnContainer(CONTAINERTYPE container, RESOURCETYPE resource);
	
	protected abstract bool ShouldDestroy(CONTAINERTYPE container, RESOURCETYPE resource);
	
	protected override void EnsureContainer()
	{
		if (container == null)
		{
			container = GetComponent<CONTAINERTYPE>();
		}
	}
	
	/// <summary>
	/// A different resource releases the held one first, so passing null releases any held resource
	/// and stores nothing.
	/// </summary>
	public virtual void Set(RESOURCETYPE resource)
	{
		if (resource != this.resource)
		{
			Release();
		}
		
		if (!container)
		{
			container = GetComponent<CONTAINERTYPE>();
		}
		
		if (resource)
		{
			this.resource = resource;
			SetOnContainer(container, resource);
		}
	}
	
	protected virtual void Update()
	{		
		if (container != null && ShouldDestroy(container, resource))
		{
			// Only this component is destroyed, not its object, and its destruction then calls
			// Release.
			Destroy(this);
		}
	}
	
	protected override void Release()
	{
		if (resource != null)
		{
			OnRelease(container, resource);
			resource = null;
		}
	}
	
	void OnDestroy()
	{
		Release();
	}
	
	protected virtual void OnRelease(CONTAINERTYPE container, RESOURCETYPE resource) 
	{
		if(ResourceLoader.HasInstance()) {
			ResourceLoader.Instance.Release(resource);
		}
	}
}
