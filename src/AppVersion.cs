/// <summary>
/// The version of the app bundle, "major.minor.patch.build", as App and the analytics set-up name it.
/// </summary>
public static class AppVersion
{
	public const string Bundle = "1.28.0.13061";
}
