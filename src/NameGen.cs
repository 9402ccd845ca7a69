using System;
using UnityEngine;

/** Translation table keys are prefixed with this string: "namegen-prefix-" */
public static class NameGen
{
	/// <summary>
	/// Counts keys from 0 upward and stops at the first gap, so keys after a gap are never used.
	/// Returns null if either list is empty. Example: "Swift" + "Wolf" + 7 gives "SwiftWolf07",
	/// because D2 pads the number 0 to 99 to two digits.
	/// </summary>
	public static string MakeName(bool forNewUser = false)
	{
		// Determine how many prefixes / suffixes are in the translation file
		int numPrefixes = 0;
		while(Config.LangConfig.GetTranslationById("namegen-prefix-" + numPrefixes) != null)
			numPrefixes++;
		
		int numSuffixes = 0;
		while(Config.LangConfig.GetTranslationById("namegen-suffix-" + numSuffixes) != null)
			numSuffixes++;
		
		// Get random elements from each list
		string prefix = null;
		string suffix = null;
	    System.Random number = new System.Random();

		if(numPrefixes > 0)
			prefix = Lang.TranWithoutDebug("namegen-prefix-" + number.Next(numPrefixes));
		if(numSuffixes > 0)
			suffix = Lang.TranWithoutDebug("namegen-suffix-" + number.Next(numSuffixes));
		
		// If either is missing then there is no name to give
		if(string.IsNullOrEmpty(prefix) || string.IsNullOrEmpty(suffix))
			return null;

		// Combine them and send back the name.
		return prefix + suffix + number.Next(100).ToString("D2");
	}
}
