/// <summary>
/// The grey-out of the world view. Only the switch lives here; the grading itself is the
/// camera's image effect, which reads it.
/// </summary>
public static class Desaturation
{
	private static bool enabled;

	public static void SetDesaturationEnabled(bool value)
	{
		enabled = value;
	}
}
