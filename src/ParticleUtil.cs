/*
 * Extension methods that toggle and read a ParticleSystem's emission flag and return its emission
 * rate.
 */
using UnityEngine;

public static class ParticleUtil
{
	public static void SetEmissionEnabled( this ParticleSystem ps, bool enabled )
	{
		ps.enableEmission = enabled;
	}

	public static bool IsEmissionEnabled( this ParticleSystem ps )
	{
		return ps.enableEmission;
	}

	public static float GetMaxEmissionRate( this ParticleSystem ps )
	{
		return ps.emissionRate;
	}
}
