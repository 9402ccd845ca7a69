/*
 * Converts colours between hex strings and Unity Color or Color32 values. Six hex digits are read
 * as RRGGBB with full alpha, and longer strings as AARRGGBB. The ToString overloads write the same
 * layout back, dropping the alpha byte when the colour is fully opaque, so their output can be
 * read by the parsers.
 */
using System;
using UnityEngine;
using System.Globalization;

public static class CmsConverter
{
	#region CMS Colour Conversion

	public static Color ParseColor(string colourStr)
	{
		if (String.IsNullOrEmpty(colourStr))
		{
			return Color.clear;
		}

		try
		{
			colourStr = colourStr.Trim();

			// More than six digits means the alpha byte comes first, e.g. "80FF0000" gives
			// a=128/255, r=1, g=0, b=0.
			var withAlpha = colourStr.Length > 6;

			var hex = UInt32.Parse(colourStr, NumberStyles.HexNumber);

			return new Color(((hex >> 16) & 0xFF) / 255.0f,
							 ((hex >> 8) & 0xFF) / 255.0f,
							 (hex & 0xFF) / 255.0f,
							 !withAlpha ? 1.0f : ((hex >> 24) & 0xFF) / 255.0f);
		}
		catch (Exception)
		{
			// Invalid hex is logged and becomes transparent black instead of throwing.
			Logger.ErrorCh("config", ErrorCodes.ConfigParse, "Could not parse colour string " + colourStr);
			return Color.clear;
		}
	}

	public static Color32 ParseColor32(string colourStr)
	{
		if (colourStr == null)
		{
			return Color.clear;
		}

		colourStr = colourStr.Trim();

		var withAlpha = colourStr.Length > 6;

		// Unlike ParseColor, this parse is not wrapped in a try, so a FormatException or
		// OverflowException from UInt32.Parse reaches the caller.
		var hex = UInt32.Parse(colourStr, NumberStyles.HexNumber);

		return new Color32(
				(byte)((hex >> 16) & 0xFF),
				(byte)((hex >> 8) & 0xFF),
				(byte)(hex & 0xFF),
				(byte)(!withAlpha ? 0xFF : ((hex >> 24) & 0xFF)));
	}

	public static string ToString(Color color)
	{
		// Any alpha other than exactly 1 selects the eight-digit form, e.g. Color(1,0,0,0.2)
		// rounds alpha to 51 and yields "33FF0000".
		if (color.a != 1.0f)
		{
			var hex = (uint)((Mathf.RoundToInt(color.a * 255) << 24) +
						(Mathf.RoundToInt(color.r * 255) << 16) +
						(Mathf.RoundToInt(color.g * 255) << 8) +
						Mathf.RoundToInt(color.b * 255));
			return hex.ToString("X8");
		}
		else
		{
			var hex = (uint)((Mathf.RoundToInt(color.r * 255) << 16) +
						(Mathf.RoundToInt(color.g * 255) << 8) +
						Mathf.RoundToInt(color.b * 255));
			return hex.ToString("X6");
		}
	}

	public static string ToString(Color32 color)
	{
		if (color.a != 255)
		{
			var hex = ((uint)color.a << 24) + ((uint)color.r << 16) + ((uint)color.g << 8) + color.b;
			return hex.ToString("X8");
		}
		else
		{
			var hex = ((uint)color.r << 16) + ((uint)color.g << 8) + color.b;
			return hex.ToString("X6");
		}
	}


	#endregion CMS Colour Conversion
}
