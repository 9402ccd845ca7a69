/// <summary>
/// Names for the error codes of ErrorCodes as the client's call sites use them.
/// </summary>
public static class ErrorCode
{
	public const int General_Default = ErrorCodes.NotError;
	public const int TileWorldNotConfigured = ErrorCodes.TileWorld;
	public const int SoundEngineInitError = ErrorCodes.SoundInit;
	public const int FacebookInitFailure = ErrorCodes.PluginError;
	public const int CannotLoginSessionLeak_54 = ErrorCodes.SessionError;
	public const int AnalyticsMissingIapParams = ErrorCodes.MissingIAPParameters;
	public const int AudioLoadError = ErrorCodes.Audio;
}
