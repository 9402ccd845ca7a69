/*
 * Maps asset paths between quality levels by inserting or detecting a "_low" suffix just before
 * the file extension. Each method splits the path with RemoveExtension.
 */
using UnityEngine;
using System;
using System.IO;

public static class LODUtils
{
	public static string FormatForLOD(string originalAsset, ELODLevel level)
	{
		string lodAsset;

	    switch (level)
		{
			case ELODLevel.Low:
                string ext;
                var baseAsset = RemoveExtension(originalAsset, out ext);
				// e.g. "ui/icon.png" becomes "ui/icon_low.png".
				lodAsset = baseAsset + "_low" + ext;
				break;
			default:
				lodAsset = originalAsset;
				break;
		}

		return lodAsset;
	}

	public static ELODLevel GetLODLevel(string assetPath)
	{
		var level = ELODLevel.High;

		string ext;
        var baseAsset = RemoveExtension(assetPath, out ext);
        if (baseAsset.EndsWith("_low"))
		{
			level = ELODLevel.Low;
		}

		return level;
	}

	public static string GetBaseAsset(string lodAssetPath)
	{
		string ext;
		var baseAsset = RemoveExtension(lodAssetPath, out ext);
		var idxL = baseAsset.LastIndexOf("_low");
		var lenL = "_low".Length;

		if (idxL >= 0)
		{
			// Removes the last "_low" in the extensionless name, e.g. "icon_low.png" back to
			// "icon.png". Paths without it come back unchanged.
			return baseAsset.Remove(idxL, lenL) + ext;
		}
		else
		{
			return lodAssetPath;
		}
	}

	public static string ToString(ELODLevel level)
	{
		switch (level)
		{
			case ELODLevel.High:
				return "High";
			case ELODLevel.Low:
				return "Low";
			default:
				// Any level other than High and Low maps to "Unknown".
				return "Unknown";
		}
	}

	static String RemoveExtension(String original, out string extension)
	{
		extension = Path.GetExtension(original);
		int index = original.LastIndexOf('.');

		// With no dot, or a dot only at the very start, the string is returned whole.
		if (index <= 0)
			return original;

		return original.Substring(0, index);
	}
}
