/*
 * Builds localized resource text from translation keys derived from each enum name, prefixes
 * amounts with comma formatting, and derives short codes from template ids.
 */
using System;
using System.Linq;
using com.torvinex.wolf.config;

public static class WolfLang {

    public static string String(ResourceType type, int amount) {
        return StringUtils.AddCommasToNumber(amount) + " " + GetName(type);
    }

    public static string GetNameId(this ResourceType type) {
        return "resource-" + type.ToString().ToLower();
    }
    public static string GetDescId(this ResourceType type) {
        return GetNameId(type) + "-description";
    }
    public static string GetName(this ResourceType type) {
        return Lang.Tran(GetNameId(type));
    }
    public static string GetShortCode(this ResourceTemplate res) {
        // Only uppercase letters and digits are kept, e.g. "GoldBar2" gives "GB2".
        return new string(ArrayUtils.FindAll(res.id.ToArray(), c => char.IsUpper(c) || char.IsNumber(c)));
    }
}
