using System.Collections.Generic;
using com.torvinex.wolf.langconfig;

/// <summary>
/// The game's translations, read from the language config in force. A key with no translation
/// gives the fallback text; with no fallback Tran marks it "[Debug Missing Key]", while
/// TranWithoutDebug gives the key itself. "[name]" placeholders are then filled from the
/// replacements.
/// </summary>
public static class Lang
{
	public const string DEBUG_MISSING_KEY = "[Debug Missing Key] ";

	/// <summary>
	/// The language used where the player's language has no entry.
	/// </summary>
	public static string FallbackLanguage
	{
		get { return "en"; }
	}

	public static string CurrentLanguage
	{
		get { return string.IsNullOrEmpty(DeviceSettings.Language) ? FallbackLanguage : DeviceSettings.Language; }
	}

	public static bool HasTran(string id)
	{
		return Find(id) != null;
	}

	public static string Tran(string id, string defaultVal = null)
	{
		return Tran(id, null, defaultVal);
	}

	public static string Tran(string id, string key, string value, string defaultVal = null)
	{
		return Tran(id, new Dictionary<string, string> { { key, value } }, defaultVal);
	}

	public static string Tran(string id, Dictionary<string, string> replacements, string defaultVal = null)
	{
		string text = Lookup(id, defaultVal, DEBUG_MISSING_KEY + id);
		return replacements == null ? text : SALang.ReplaceString(text, replacements);
	}

	public static string Tran(Translation translation)
	{
		return translation == null ? string.Empty : Tran(translation.id, translation.text);
	}

	public static string TranWithoutDebug(string id, string defaultVal = null)
	{
		return Lookup(id, defaultVal, id);
	}

	/// <summary>
	/// The description that goes with a name: the translation of the name's key plus "-desc".
	/// </summary>
	public static string TranDesc(string nameId)
	{
		return Tran(nameId + "-desc");
	}

	/// <summary>
	/// Fills the placeholders every text may use: [PlayerName] with the player's name.
	/// </summary>
	public static string MakeStandardReplacements(string text)
	{
		if (string.IsNullOrEmpty(text) || !Session.HasProfile)
		{
			return text;
		}
		return SALang.ReplaceString(text, new Dictionary<string, string> { { "PlayerName", Session.Instance.Profile.Name } });
	}

	private static string Lookup(string id, string fallback, string missing)
	{
		Translation translation = Find(id);
		if (translation != null)
		{
			return translation.text;
		}
		return fallback ?? missing;
	}

	private static Translation Find(string id)
	{
		if (string.IsNullOrEmpty(id) || !Config.LangHandle.HasData)
		{
			return null;
		}
		return Config.LangConfig.GetTranslationById(id);
	}
}
