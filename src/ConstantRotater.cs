/*
 * Spins this object every frame at Delta degrees per second.
 */
using UnityEngine;

public class ConstantRotater : MonoBehaviour 
{
	public Vector3 Delta;
	
	private void Update () 
	{
		transform.Rotate(Delta * Time.deltaTime);
	}
}
