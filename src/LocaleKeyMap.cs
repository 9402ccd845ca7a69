/*
 * Maps Unity SystemLanguage values to two-letter ISO 639-1 codes and derives the device's language
 * key from Application.systemLanguage. Chinese is the only language refined further: the country
 * code from PluginListener is checked for "hk", then for "cn" or "hants", to choose zh-hk, zh-cn
 * or zh-tw. Languages missing from the map yield null, which GetSystemIso6391Key replaces with the
 * caller's fallback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
public class LocaleKeyMap
{
	/// <summary>
	/// Languages without an entry, such as SystemLanguage.Unknown, give null from lookups.
	/// </summary>
	public static readonly Dictionary<SystemLanguage, string> Map = new Dictionary<SystemLanguage, string>
	{
		{
			SystemLanguage.Afrikaans,
			"af"
		},
		{
			SystemLanguage.Arabic,
			"ar"
		},
		{
			SystemLanguage.Basque,
			"eu"
		},
		{
			SystemLanguage.Belarusian,
			"be"
		},
		{
			SystemLanguage.Bulgarian,
			"bg"
		},
		{
			SystemLanguage.Catalan,
			"ca"
		},
		{
			SystemLanguage.Chinese,
			"zh"
		},
		{
			SystemLanguage.Czech,
			"cs"
		},
		{
			SystemLanguage.Danish,
			"da"
		},
		{
			SystemLanguage.Dutch,
			"nl"
		},
		{
			SystemLanguage.English,
			"en"
		},
		{
			SystemLanguage.Estonian,
			"et"
		},
		{
			SystemLanguage.Faroese,
			"fo"
		},
		{
			SystemLanguage.Finnish,
			"fi"
		},
		{
			SystemLanguage.French,
			"fr"
		},
		{
			SystemLanguage.German,
			"de"
		},
		{
			SystemLanguage.Greek,
			"el"
		},
		{
			SystemLanguage.Hebrew,
			"he"
		},
		{
			SystemLanguage.Icelandic,
			"is"
		},
		{
			SystemLanguage.Indonesian,
			"id"
		},
		{
			SystemLanguage.Italian,
			"it"
		},
		{
			SystemLanguage.Japanese,
			"ja"
		},
		{
			SystemLanguage.Korean,
			"ko"
		},
		{
			SystemLanguage.Latvian,
			"lv"
		},
		{
			SystemLanguage.Lithuanian,
			"lt"
		},
		{
			SystemLanguage.Norwegian,
			"no"
		},
		{
			SystemLanguage.Polish,
			"pl"
		},
		{
			SystemLanguage.Portuguese,
			"pt"
		},
		{
			SystemLanguage.Romanian,
			"ro"
		},
		{
			SystemLanguage.Russian,
			"ru"
		},
		{
			SystemLanguage.SerboCroatian,
			"hr"
		},
		{
			SystemLanguage.Slovak,
			"sk"
		},
		{
			SystemLanguage.Slovenian,
			"sl"
		},
		{
			SystemLanguage.Spanish,
			"es"
		},
		{
			SystemLanguage.Swedish,
			"sv"
		},
		{
			SystemLanguage.Thai,
			"th"
		},
		{
			SystemLanguage.Turkish,
			"tr"
		},
		{
			SystemLanguage.Ukrainian,
			"uk"
		},
		{
			SystemLanguage.Vietnamese,
			"vi"
		},
		{
			SystemLanguage.Hungarian,
			"hu"
		}
	};

	/// <summary>
	/// Returns null for unmapped languages, because TryGetValue leaves result at its default.
	/// </summary>
	public static string GetIso6391Key(SystemLanguage lang, string fallback = null)
	{
		string result;
		LocaleKeyMap.Map.TryGetValue(lang, out result);
		return result;
	}

	public static string GetSystemIso6391Key(string fallback)
	{
		string key = LocaleKeyMap.GetIso6391Key(Application.systemLanguage, null);
		// Runs before the empty check, so a null key passes through unchanged and is then replaced
		// by fallback.
		key = LocaleKeyMap.ProcessKeyFromIso6391(key);
		if (string.IsNullOrEmpty(key))
		{
			key = fallback;
		}
		return key;
	}

	/// <summary>
	/// Only "zh" is changed. Hong Kong is tested first, and any country code matching neither test,
	/// including an empty one, gives zh-tw.
	/// </summary>
	private static string ProcessKeyFromIso6391(string key)
	{
		if (key == "zh")
		{
			string locale = LocaleKeyMap.GetLocale();
			if (!string.IsNullOrEmpty(locale) && locale.ToLower().Contains("hk"))
			{
				key = "zh-hk";
			}
			else if (!string.IsNullOrEmpty(locale) && (locale.ToLower().Contains("cn") || locale.ToLower().Contains("hants")))
			{
				key = "zh-cn";
			}
			else
			{
				key = "zh-tw";
			}
		}
		return key;
	}

	/// <summary>
	/// Cuts from the first '@' onward and then strips double quotes, so "en@euro" gives "en". An
	/// '@' at index 0 is kept, because only positive indexes trigger the cut. Codes that are not
	/// two characters long are still returned; they are only logged.
	/// </summary>
	public static string GetLocaleCode(string locale)
	{
		if (string.IsNullOrEmpty(locale))
		{
			return string.Empty;
		}
		int atIndex = locale.IndexOf('@');
		if (atIndex > 0)
		{
			locale = locale.Substring(0, atIndex);
		}
		locale = locale.Replace("\"", string.Empty);
		if (locale.Length != 2)
		{
			Logger.InfoCh("config", new object[]
			{
				"Unknown locale - " + locale
			});
		}
		return locale;
	}

	public static string GetLocale()
	{
		return PluginListener.Instance.GetCountryCode();
	}
}
