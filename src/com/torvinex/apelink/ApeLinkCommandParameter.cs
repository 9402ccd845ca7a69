/*
 * Describes a command's inputs by reflecting over the public instance fields of the input type. It
 * yields one entry per field, with id and name both set to the field name.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace com.torvinex.apelink
{
    public class ApeLinkCommandParameter
    {
        public string id;
        public string name;
        public string type;
        public string defaultValue;

        [System.Serializable]
        public enum EType
        {
            String,
            Int,
            Float
        }

        public static IEnumerable<ApeLinkCommandParameter> CreateCollectionFromType<T>()
        {
            var type = typeof(T);
            var fields = type.GetFields(BindingFlags.Public | BindingFlags.Instance);
            return fields.Select(f => CreateFromType(f.Name, f));
        }

        /// <summary>
        /// Classifies by the field type's short Name: "Double" or "Single" becomes Float, "Int" or
        /// "Long" becomes Int, and anything else becomes String. For example, a double field yields
        /// type "Float" and a string field yields "String".
        /// </summary>
        private static ApeLinkCommandParameter CreateFromType(string id, FieldInfo fieldInfo)
        {
            var systemType = fieldInfo.FieldType.Name;

            var type = EType.String;

            switch (systemType)
            {
                case "Double":
                case "Float":
                case "Single":
                    type = EType.Float;
                    break;
                case "Int":
                case "Long":
                    type = EType.Int;
                    break;
                default:
                    type = EType.String;
                    break;
            }

            return new ApeLinkCommandParameter
                {
                    id = id,
                    name = id,
                    type = type.ToString(),
                };
        }
    }
}
