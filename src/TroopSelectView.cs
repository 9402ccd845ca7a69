/*
 * Shows a row of troop containers for troop selection. SetUp activates the first numSlots
 * containers and enables only the camera chosen for that count. Setup(troops) assigns troops to
 * the active containers ordered by depth. HandleTap raycasts from the current touch to find the
 * container that was hit.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using com.torvinex.wolf.config;


public class TroopSelectView : DialogBackgroundSceneView<TroopSelectView>
{
	[SerializeField]
	private Troop3DContainer[] transformerContainers;

	[SerializeField]
	private Camera[] sceneCameras;

	[SerializeField]
	private Camera fallbackCamera;
	
	private int numTroops;

	private Camera selectedCamera;

	/// <summary>
	/// The camera is chosen once and cached; later SetUp calls reuse it even if the troop count
	/// changes.
	/// </summary>
	public Camera GetCamera()
	{
		if (selectedCamera != null)
		{
			return selectedCamera;
		}
		
			// Example: 3 troops and 4 scene cameras pick sceneCameras[2]. With 5 troops or 0, the
			// fallback camera is used if set, else the last scene camera; with no scene cameras
			// the result is null.
			if (sceneCameras != null && sceneCameras.Length >= numTroops && numTroops > 0)
			{
				selectedCamera = sceneCameras[numTroops - 1];
			}
			else if(sceneCameras != null && sceneCameras.Length > 0)
			{
				if(fallbackCamera != null)
				{
					selectedCamera = fallbackCamera;	
				}
				else
				{
					selectedCamera = sceneCameras[sceneCameras.Length-1];
				}
			}
			
			return selectedCamera;
		
	}
	
	public void SetUp(int numSlots)
	{
		numTroops = numSlots;

		if(transformerContainers != null)
		{
			for (int i = 0; i < transformerContainers.Length; i++)
			{
				var container = transformerContainers[i];
				if (container != null)
				{
					container.gameObject.SetActive(i < numSlots);
				}
			}
		}
		
		var selectedCam = GetCamera();
		if(sceneCameras != null)
		{	
			foreach(var cam in sceneCameras)
			{
				if (cam != null)
				{
					cam.gameObject.SetActive(cam == selectedCam);
				}
			}
		}
		
		if(fallbackCamera != null)
		{
			fallbackCamera.gameObject.SetActive(fallbackCamera == selectedCam);
		}
		
	}
	
	public void HandleTap()
	{	
		UICamera.MouseOrTouch touch = UICamera.currentTouch;
		
		if (touch != null)
		{
			Camera cam = GetCamera();
			if (cam != null)
			{
				Ray cameraRay = cam.ScreenPointToRay(touch.pos);
				RaycastHit hit;
				
				// Rays stop after 1024 units and hit only the "foreground" layer; the container is
				// found from the collider's parents.
				if (Physics.Raycast(cameraRay, out hit, 1024, LayerMask.GetMask("foreground")))
				{
					var t = hit.collider.GetComponentInParent<Troop3DContainer>();
					if (t)
					{
						t.HandleTap();
					}
				}
			}
		}
	}

	public List<Troop3DContainer> GetActiveTroopContainers()
	{
		List<Troop3DContainer> tempList = new List<Troop3DContainer>();
		foreach (var c in transformerContainers)
		{
			if (c.gameObject.activeSelf)
				tempList.Add(c);
		}

		// Orders by depth, farthest first: z values 1.2 and 3.7 truncate to 1 and 3, so the
		// container at 3.7 sorts first.
		tempList.Sort(
			(Troop3DContainer a, Troop3DContainer b) => (int) b.gameObject.transform.position.z - (int) a.gameObject.transform.position.z);

		return tempList;
	}
	
	/// <summary>
	/// Troops beyond the number of active containers are ignored; each troop gets the low-LOD model
	/// in its unlocked state.
	/// </summary>
	public void Setup(IEnumerable<TroopTemplate> troops)
	{
		SetUp(troops.Count());
		
		var containers = GetActiveTroopContainers();
		
		var itr = troops.GetEnumerator();
		
		foreach (var container in containers)
		{
			if (itr.MoveNext())
			{
				container.Setup(itr.Current, false, true);
			}
		}
	}

	protected override List<Camera> GetCameras()
	{
		return sceneCameras.ToList();
	}
}
