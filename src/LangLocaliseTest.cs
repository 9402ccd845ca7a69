/// <summary>
/// The localisation test: while enabled, text that comes from players rather than from the
/// translations (names, messages) is given an invisible postfix, so a check for untranslated
/// text can tell it apart; its label is marked exempt too. While disabled text passes unchanged.
/// </summary>
public static class LangLocaliseTest
{
	/// <summary>
	/// A zero-width space: it changes nothing on screen.
	/// </summary>
	public const string POSTFIX = "\u200B";

	private static bool enabled;

	public static void SetEnabled(bool enable)
	{
		enabled = enable;
	}

	public static string PostProcessUILabel(UILabel label, string text)
	{
		if (!enabled || string.IsNullOrEmpty(text))
		{
			return text;
		}
		if (label)
		{
			label.localisationExempt = true;
		}
		return text.EndsWith(POSTFIX) ? text : text + POSTFIX;
	}
}
