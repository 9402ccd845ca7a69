/*
 * Looks up a public field of the Globals type by name through reflection and reads its value from
 * the shared config's globals. It then compares that value with the required value after trimming
 * and lower-casing both. The comparison is either an exact match or a lookup among
 * whitespace-separated tags.
 */
using System;
using System.Reflection;
using System.Text.RegularExpressions;
using com.torvinex.wolf.config;

class GlobalPredicate : Predicate<GlobalRequirement>
{
    public GlobalPredicate(GlobalRequirement requirement) : base(requirement)
    {
    }

    public override bool Evaluate(RequirementContext context)
    {
        var type = typeof (Globals);
        FieldInfo fieldInfo = type.GetField(this.template.globalName);
        if (fieldInfo == null)
            return false;

        var globalValue = fieldInfo.GetValue(Config.Shared.globals);
        if (globalValue == null)
        {
            // A global that is null passes only when the required value is null or empty.
            return string.IsNullOrEmpty(this.template.requiredValue);
        }

        string globalStringValue = globalValue.ToString().Trim().ToLower();
        string requiredValue = (this.template.requiredValue ?? string.Empty).Trim().ToLower();
        if (this.template.containsAsTag)
            return Array.IndexOf(Regex.Split(globalStringValue, @"\s+"), requiredValue) != -1;

        return globalStringValue == requiredValue;
    }
}
