// Stand-in for NGUI's NGUIText (NGUI UI library): removes the label encoding symbols ([RRGGBB], [-],
// [b], [url=...] and the like) from a string.
using System.Text.RegularExpressions;

public static class NGUIText
{
    static readonly Regex Symbol = new Regex(@"\[(-|/?(b|i|u|s|c|sub|sup)|/url|url=[^\]]*|[0-9A-Fa-f]{2}|[0-9A-Fa-f]{6}|[0-9A-Fa-f]{8})\]");

    public static string StripSymbols(string text)
    {
        return text == null ? null : Symbol.Replace(text, "");
    }
}
