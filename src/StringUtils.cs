using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// String utils.
/// </summary>
public static class StringUtils
{
    /// <summary>
    /// A magnitude from 0.01 to 0.99 always prints one decimal, for example "0.5", whatever
    /// numDecimals is. Otherwise the output uses SALang.Culture group separators. Decimals appear
    /// only when the fractional part is at least 0.01: 1234.5 with 2 gives "1,234.50", and 1234.0
    /// gives "1,234".
    /// </summary>
    public static string AddCommasToNumber<T>(this T num, int numDecimals) where T : IFormattable, IConvertible
    {
        string formattedNum;
        var numFloat = Convert.ToSingle(num);
        if(Math.Abs(numFloat) <= 0.99f && Math.Abs(numFloat) >= 0.01f)
        {
            // "0.0" rounds, so 0.96 prints as "1.0".
            formattedNum = num.ToString("0.0", SALang.Culture);
        }
        else
        {
            var decimalString = "N0";
            if(numDecimals > 0)
            {
                var numDouble = Convert.ToDouble(num);
                var difference = numDouble - Math.Truncate(numDouble);
                if (difference >= 0.01f)
                    decimalString = "N" + numDecimals;
            }

            formattedNum = num.ToString(decimalString, SALang.Culture);
        }

        return formattedNum;
    }

    public static string AddCommasToNumber(this float num)
    {
        return AddCommasToNumber(num, 0);
    }

    public static string AddCommasToNumber(this int num)
    {
        return num.ToString("n0", SALang.Culture);
    }

    /// <summary>
    /// 11 to 13 take "th", and other numbers follow their last digit. The suffixes are always
    /// English.
    /// </summary>
    public static string AddOrdinal(int num)
    {
        string ord;
        if (num >= 11 && num <= 13)
            ord = "th";
        else
            switch (num % 10)
            {
                case 1: ord = "st"; break;
                case 2: ord = "nd"; break;
                case 3: ord = "rd"; break;
                default: ord = "th"; break;
            }

        return AddCommasToNumber(num) + ord;
    }
    /// <summary>
    /// Same rules as AddOrdinal, but through the keys ordinal-1 to ordinal-4. [num] already carries
    /// group separators.
    /// </summary>
    public static string AddOrdinalLoc(int num)
    {
        var dict = new Dictionary<string, string> { { "num", AddCommasToNumber(num) }, };
        if (num >= 11 && num <= 13)
            return SALang.Tran("ordinal-4", dict, "[num]th");

        switch(num%10)
        {
            case 1: return SALang.Tran("ordinal-1", dict, "[num]st");
            case 2: return SALang.Tran("ordinal-2", dict, "[num]nd");
            case 3: return SALang.Tran("ordinal-3", dict, "[num]rd");
            default: return SALang.Tran("ordinal-4", dict, "[num]th");
        }
    }

    /// <summary>
    /// Gets a percentage as a rounded whole number.
    /// </summary>
    /// <param name="percent">A floating decimal representing the percentage.</param>
    /// <returns>The whole number percentage.</returns>
    public static string Percent(float percent, string format = "###")
    {
        // For example, 0.456 gives "46". With the default "###" format a zero percentage gives an
        // empty string, because # digits are optional.
        return Mathf.Round(percent * 100).ToString(format);
    }

    /// <summary>
    /// Splits a string at hyphen.
    /// </summary>
    /// <param name="str">The string to split.</param>
    public static string[] SplitByHyphen(string str)
    {
        // The input is trimmed and whitespace around each separator is absorbed, so " a - b "
        // gives ["a","b"]. Null or empty gives an empty array. Adjacent separators give empty
        // entries.
        return string.IsNullOrEmpty(str) ? new string[0] : Regex.Split(str.Trim(), @"\s*-\s*");
    }

    /// <summary>
    /// Splits a string at point.
    /// </summary>
    /// <param name="str">The string to split.</param>
    public static string[] SplitByPoint(string str)
    {
        return string.IsNullOrEmpty(str) ? new string[0] : Regex.Split(str.Trim(), @"\s*\.\s*");
    }

    /// <summary>
    /// Splits a string at comma.
    /// </summary>
    /// <param name="str">The string to split.</param>
    public static string[] SplitByComma(string str)
    {
        return string.IsNullOrEmpty(str) ? new string[0] : Regex.Split(str.Trim(), @"\s*,\s*");
    }

    /// <summary>
    /// Splits a string at pipe.
    /// </summary>
    /// <param name="str">The string to split.</param>
    public static string[] SplitByPipe(string str)
    {
        return string.IsNullOrEmpty(str) ? new string[0] : Regex.Split(str.Trim(), @"\s*\|\s*");
    }

    /// <summary>
    /// Splits a string at colon.
    /// </summary>
    /// <param name="str">The string to split.</param>
    public static string[] SplitByColon(string str)
    {
        return string.IsNullOrEmpty(str) ? new string[0] : Regex.Split(str.Trim(), @"\s*:\s*");
    }

    /// <summary>
    /// Splits a string at semicolon.
    /// </summary>
    /// <param name="str">The string to split.</param>
    public static string[] SplitBySemicolon(string str)
    {
        return string.IsNullOrEmpty(str) ? new string[0] : Regex.Split(str.Trim(), @"\s*;\s*");
    }

    /// <summary>
    /// Splits a list of ints at comma.
    /// </summary>
    /// <param name="str">The string to split.</param>
    public static List<int> SplitToIntByComma(string str)
    {
        var ints = new List<int>();
        if (!string.IsNullOrEmpty(str))
        {
            // int.Parse throws FormatException on any piece that is not an integer, including an
            // empty entry such as in "1,,2".
            ints.AddRange(from s in SplitByComma(str) select int.Parse(s));
        }

        return ints;
    }

    /// <summary>
    /// Splits a list of floats at comma.
    /// </summary>
    /// <param name="str">The string to split.</param>
    public static List<float> SplitToFloatByComma(string str)
    {
        var floats = new List<float>();
        if (!string.IsNullOrEmpty(str))
        {
            // float.Parse uses the current culture's decimal separator.
            floats.AddRange(from s in SplitByComma(str) select float.Parse(s));
        }

        return floats;
    }

    public static Vector2 GetFloatRangeFromString( string rangeString )
    {
        if(rangeString != null)
        {
            // The pattern is unanchored, takes the first "a-b" it finds and has no sign for
            // negatives. For example, "1.5 - 3" gives (1.5, 3). Groups.Count is 3 even when
            // nothing matches. The groups are then empty and the check below rejects them.
            var matches = Regex.Match (rangeString, @"(\d*\.?\d*)\s*\-\s*(\d*\.?\d*)");
            if ( matches != null && matches.Groups.Count == 3 )
            {
                var minStr = matches.Groups[1].ToString();
                var maxStr = matches.Groups[2].ToString();
                // If we have "." or "" then the Float.Parse will fireball. So dont bother trying
                if ( minStr != string.Empty && minStr != "." && maxStr != string.Empty && maxStr != "." )
                {
                    return new Vector2( float.Parse( minStr ),
                                        float.Parse( maxStr ) );
                }
            }
        }
        // Also returned for null input, no match, or a side that is empty or a lone ".".
        return Vector2.zero;
    }

    /// Converts string to an color.
    /// IMPORTANT - USES OPPOSITE ALPHA VALUE TO UNITY!!
    /// http://en.wikipedia.org/wiki/HTML_color_codes
    /// @param colourStr string version of a color eg FF0000FF or FF0000
    /// @return Colour object for hex value
    public static Color GetColorFromHexString(this string colourStr)
    {
        // Null or blank gives Color.clear. With more than six digits the layout is AARRGGBB, so
        // "FF0000FF" is opaque blue and "80FF0000" is half-transparent red.
        if ( colourStr == null )
            return Color.clear;

        colourStr = colourStr.Trim();
        if ( colourStr.Length == 0 )
            return Color.clear;

        // if hex has more than 6 characters, we assume it contains an alpha value eg FF0000FF
        var hasAlpha = colourStr.Length > 6;

        // Throws FormatException on a "#" prefix or any non-hex character, and OverflowException
        // beyond eight digits.
        var colourHex = uint.Parse(colourStr, NumberStyles.HexNumber);

        return new Color(
            ((colourHex >> 16) & 0xFF) / 255.0f,
            ((colourHex >> 8) & 0xFF) / 255.0f,
            (colourHex & 0xFF) / 255.0f,
            hasAlpha ? ((colourHex >> 24) & 0xFF) / 255.0f : 1.0f);
    }

    /// <summary>
    /// Converts color to hex with no # and no alpha.
    /// For text bbcode eg: [bbcode="hexcode"]text[/bbcode]
    /// </summary>
    /// <param name="color"></param>
    /// <returns>Hexcode</returns>
    public static string GetHexFromColor(Color color)
    {
        // Components are truncated, not rounded: 0.999 gives 254 ("FE"). Values outside 0..1 are
        // not clamped, so 2.0 gives "1FE".
        var r = (int) (color.r * 255);
        var g = (int) (color.g * 255);
        var b = (int) (color.b * 255);
        return r.ToString("X2") + g.ToString("X2") + b.ToString("X2");
    }

    /// <summary>
    /// Encode a string using base 64.
    /// </summary>
    /// <param name="str">The string to encode.</param>
    public static string ToBase64(string str)
    {
        // Null or empty is returned as it is. Other text is encoded as UTF-8 before base64.
        if (string.IsNullOrEmpty(str))
        {
            return str;
        }

        var data = Encoding.UTF8.GetBytes(str);
        return Convert.ToBase64String(data);

    }

    /// <summary>
    /// Decodes a base 64 encoded string.
    /// </summary>
    /// <param name="str">The encoded string.</param>
    /// <returns>The resultant decoded string or empty string on failure.</returns>
    public static string FromBase64(string str)
    {
        // Invalid base64 is logged along with the input and yields an empty string. Null or empty
        // input is returned as it is.
        try
        {
            if (string.IsNullOrEmpty(str))
            {
                return str;
            }

            var data = Convert.FromBase64String(str);

            return Encoding.UTF8.GetString(data);
        }
        catch (Exception e)
        {
            Logger.Error(SharedErrorCodes.BASE_64_CONVERSION, "Failed to get string from \"" + str +"\" Exc: " + e);
            return string.Empty;
        }
    }
}
