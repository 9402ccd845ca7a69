using System.Collections.Generic;
using System.Reflection;
using System.Text;
using JsonFx.Json;
using UnityEngine;

/// <summary>
/// This is the static access point for the single GameFeatureConfig, with persistence to
/// PlayerPrefs under "FeatureFlags_" plus a key.
/// </summary>
public class GameFeatures
{
    private const string SAVE_KEY = "FeatureFlags_";

    private static GameFeatureConfig _instance;

    private static bool hasShownDiff = false;

    /// <summary>
    /// Gets the singleton instance of this class, which is a GameFeatureConfig.
    /// If it doesn't exist yet, it will be created and populated from
    /// PlayerPrefs, or a blank one created in its place if it can't be loaded.
    /// The instance returned by this property, or direct property access from
    /// the class, should always be used to access the features data.
    /// </summary>
    public static GameFeatureConfig Instance
    {
        get
        {
            // The first access builds defaults and then overlays the saved "DEFAULT" entry. If
            // loading fails, the defaults stay in place.
            if (_instance != null)
            {
                return _instance;
            }

            _instance = new GameFeatureConfig();
            TryLoad();

            return _instance;
        }
    }

    public static void SetInstance(GameFeatureConfig config)
    {
        // A null config is ignored, so a failed load leaves the current instance as it is.
        if (config != null)
        {
            _instance = config;
        }
    }

    /// <summary>
    /// Attempts to load from a saved JSON string in PlayerPrefs
    /// </summary>
    private static void TryLoad()
    {
        Load("DEFAULT");
    }

    public static void Reset()
    {
        _instance = new GameFeatureConfig();

        TryLoad();
    }

    public static bool Load(string key = "DEFAULT")
    {
        // Headless sessions never read PlayerPrefs. The result is then null, and the method
        // returns false.
        string json = Session.IsHeadless ? null : PlayerPrefs.GetString(SAVE_KEY + key);
        if (!string.IsNullOrEmpty(json))
        {
            try
            {
                // Fields missing from the JSON keep their initialiser defaults in the new object.
                // The deserialised object replaces the instance entirely; it is not merged into
                // it.
                var config = JsonReader.Deserialize<GameFeatureConfig>(json);
                if (config != null)
                {
                    SetInstance(config);
                    return true;
                }
            }
            catch (System.Exception e)
            {
                Debug.LogError("Error deserializing feature config: " + e.Message + "\n" + e.StackTrace);
            }
        }

        return false;
    }

    /// <summary>
    /// Converts this object to a JSON string, and saves it in PlayerPrefs
    /// </summary>
    public static void Save(string key = "DEFAULT")
    {
        string json = JsonWriter.Serialize(Instance);
        if (!string.IsNullOrEmpty(json))
        {
            // This serialises a second time just for the pretty-printed log. The stored value is
            // the compact form.
            Debug.Log("serialized config: " + JsonWriter.Serialize(Instance, new JsonWriterSettings { PrettyPrint = true }));
            PlayerPrefs.SetString(SAVE_KEY + key, json);
        }
    }

    public static void Delete(string key = "DEFAULT")
    {
        PlayerPrefs.DeleteKey(SAVE_KEY + key);
    }

    /// <summary> Find the features matching the names in the list of Generic Values and replaces their values with what's in the list </summary>
    public static void ProcessProtoConfig(com.torvinex.wolf.config.PrototypeConfig prototypeConfig)
    {
        var instance = Instance;

        // Each pair is handled independently. A parse failure on one pair is swallowed, and
        // processing moves on to the next pair.
        foreach (var pair in prototypeConfig.extensions)
        {

            var matchFound = false;
            var key = pair.key;
            var newValue = pair.value;
            try
            {
                var type = instance.GetType();
                // The loop walks up the base types because DeclaredOnly limits each GetFields call
                // to a single level of the hierarchy.
                for (var currentType = type; currentType != null; currentType = currentType.BaseType)
                {
                    var fields = new List<FieldInfo>(currentType.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly));
                    if (fields.Count > 0)
                    {
                        var typeMatch = DoFields(instance, fields, key, newValue);
                        // matchFound is accumulated here, but unknown keys produce no other
                        // visible effect.
                        matchFound = matchFound ? true : typeMatch;
                    }
                }
            }
            catch (System.Exception)
            {
            }
        }
    }

    static bool DoFields(object obj, List<FieldInfo> allFields, string key, string newValue)
    {
        var matchFound = false;

        foreach (var field in allFields)
        {
            if (field.Name == key)
            {
                var fieldValue = field.GetValue(obj);
                var newFieldValue = ModifyField(fieldValue, newValue);

                matchFound = true;

                // A null result or an unchanged value skips SetValue, so reflection writes only
                // happen when the value really changes.
                if (newFieldValue != null && !newFieldValue.Equals(fieldValue))
                {
                    field.SetValue(obj, newFieldValue);
                }
            }
        }

        return matchFound;
    }

    static object ModifyField(object fieldValue, string newValue)
    {
        // Each type check relies on the current boxed value. A null string field matches none of
        // the checks, so it is returned unchanged and never overridden.
        if (fieldValue is int)
        {
            // int.Parse, float.Parse and bool.Parse throw on malformed text. That exception aborts
            // this pair only. The int parse uses the current culture; the float parse uses the
            // invariant culture.
            return int.Parse(newValue);
        }
        else if (fieldValue is float)
        {
            return float.Parse(newValue, System.Globalization.CultureInfo.InvariantCulture);
        }
        else if (fieldValue is bool)
        {
            return bool.Parse(newValue);
        }
        else if (fieldValue is string)
        {
            return newValue;
        }
        else if (fieldValue is System.Enum)
        {
            return System.Enum.Parse(fieldValue.GetType(), newValue);
        }

        return fieldValue;
    }

    public static void ShowDiffsPopup()
    {
        // The popup is shown at most once per process, and only when at least one difference
        // exists.
        if (!hasShownDiff)
        {
            var cleanFlags = new GameFeatureConfig();
            var ourFlags = Instance;

            var fields = new List<FieldInfo>(typeof(GameFeatureConfig).GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly));
            if (fields.Count > 0)
            {
                var diffs = new List<string>();
                foreach (var field in fields)
                {
                    var cleanValue = field.GetValue(cleanFlags);
                    var ourValue = field.GetValue(ourFlags);

                    // Lists and arrays are skipped because Equals compares references, so every
                    // array would always look different.
                    if (!(cleanValue is System.Collections.IList) && !cleanValue.Equals(ourValue))
                    {
                        diffs.Add(field.Name + " is " + field.GetValue(ourFlags) + " instead of " + field.GetValue(cleanFlags));
                    }
                }

                if (diffs.Count > 0)
                {
                    var sb = new StringBuilder();
                    sb.AppendLine("Feature Flags are non default:");
                    foreach (var diff in diffs)
                    {
                        sb.AppendLine(diff);
                    }

                    BasicDialog.Show(sb.ToString(), null);
                    hasShownDiff = true;
                }
            }
        }
    }
}
