/// <summary>
/// The grey-out of the world view. The grading itself is the camera's image effect, which this
/// build has no renderer for, so switching it changes nothing here.
/// </summary>
public static class Desaturation
{
	public static void SetDesaturationEnabled(bool value)
	{
	}
}
