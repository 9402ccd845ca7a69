/// <summary>
/// The lighting and water detail a device gets before the feature flags override it: low on a
/// low-performance device, high otherwise.
/// </summary>
public static class LODEvaluator
{
	public static ELODLevel EvaluateLighting()
	{
		return WolfDevice.IsLowPerformance ? ELODLevel.Low : ELODLevel.High;
	}

	public static ELODLevel EvaluateWater()
	{
		return WolfDevice.IsLowPerformance ? ELODLevel.Low : ELODLevel.High;
	}
}
