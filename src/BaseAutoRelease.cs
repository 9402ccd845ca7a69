/*
 * Lifecycle base for auto-release components: Awake looks up the container and OnDestroy releases
 * the held resource.
 */
using UnityEngine;

public abstract class BaseAutoRelease : MonoBehaviour 
{
	protected abstract void EnsureContainer();
	
	protected abstract void Release();

	protected void Awake()
	{
		EnsureContainer();
	}

	void OnDestroy()
	{
		Release();
	}
}
