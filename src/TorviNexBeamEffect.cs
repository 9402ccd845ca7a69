/*
 * Draws a beam as a two-point line renderer. SetStartPos writes point 0 and moves the muzzle
 * transform, while SetEndPos writes point 1 and moves the impact transform. With AnimateUV on, the
 * main texture offset scrolls with elapsed time at the given U and V speeds.
 */
using UnityEngine;

[RequireComponent (typeof (LineRenderer))]
public class TorviNexBeamEffect : MonoBehaviour {
	public bool AnimateUV;
	public float AnimateUSpeed;
	public float AnimateVSpeed;
	public Transform beamImpact = null;
	public Transform beamMuzzle = null;
	LineRenderer lineRenderer;

	void Awake () 
	{
		lineRenderer = GetComponent<LineRenderer>();	
		if(lineRenderer != null)
		{
			lineRenderer.gameObject.transform.localPosition = Vector3.zero;
			lineRenderer.gameObject.transform.rotation = Quaternion.Euler(Vector3.zero);
		}
	}

	void Update () 
	{
		if (AnimateUV) {
			lineRenderer.material.SetTextureOffset ("_MainTex", new Vector2 (Time.time * AnimateUSpeed, Time.time * AnimateVSpeed));
		}
	}

	public void SetStartPos(Vector3 pos) 
	{
		if (lineRenderer != null)
		{
			lineRenderer.SetPosition(0, pos);
		}
		if (beamMuzzle != null)
		{
			beamMuzzle.position = pos;
		}
	}

	public void SetEndPos(Vector3 pos) 
	{
		if (lineRenderer != null)
		{
			lineRenderer.SetPosition(1, pos);
		}
		if (beamImpact != null)
		{
			beamImpact.position = pos;
		}
	}



}
