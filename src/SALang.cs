/*
 * Holds the translator and culture used across the program for localized text. Tran forwards to
 * Translator when one is set. Otherwise it returns the fallback with each [key] placeholder filled
 * from the replacements, which lets the English templates in DateUtils render without a
 * translator.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
public static class SALang
{
	public static ITranslator Translator;

	public static CultureInfo Culture = CultureInfo.CurrentCulture;

	public static bool HasTran(string id)
	{
		return SALang.Translator != null && SALang.Translator.HasTran(id);
	}

	public static string Tran(string id, string fallback = null)
	{
		return SALang.Tran(id, null, fallback);
	}

	public static string Tran(string id, Dictionary<string, string> replacements, string fallback = null)
	{
		if (SALang.Translator == null)
		{
			if (replacements != null)
			{
				return SALang.ReplaceString(fallback, replacements);
			}
			return fallback;
		}
		else
		{
			return SALang.Translator.Tran(id, replacements, fallback);
		}
	}

	/// <summary>
	/// Replaces every occurrence of each bracketed key in the dictionary's enumeration order. text
	/// must not be null, because Replace is called on it.
	/// </summary>
	public static string ReplaceString(string text, Dictionary<string, string> replacements)
	{
		string result = text;
		using (Dictionary<string, string>.Enumerator enumerator = replacements.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<string, string> current = enumerator.Current;
				result = result.Replace("[" + current.Key + "]", current.Value);
			}
		}
		return result;
	}
}
