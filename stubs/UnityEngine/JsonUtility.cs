// Stand-in for UnityEngine's JsonUtility (Unity engine): ToJson of public and [SerializeField] fields of plain types, base class fields first.
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public static class JsonUtility
    {
        // Strings keep their characters as they are, only quotes, backslashes and control characters escaped
        static System.Text.Json.JsonSerializerOptions options = new System.Text.Json.JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public static string ToJson(object obj)
        {
            if (obj == null)
            {
                return "";
            }
            List<System.Type> types = new List<System.Type>();
            for (System.Type t = obj.GetType(); t != null && t.Assembly != typeof(JsonUtility).Assembly && t != typeof(object); t = t.BaseType)
            {
                types.Insert(0, t);
            }
            StringBuilder sb = new StringBuilder("{");
            foreach (System.Type t in types)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)
                    {
                        continue;
                    }
                    if (f.IsInitOnly)
                    {
                        continue;
                    }
                    string value = Plain(f.GetValue(obj), f.FieldType);
                    if (value == null)
                    {
                        continue;
                    }
                    if (sb.Length > 1)
                    {
                        sb.Append(',');
                    }
                    sb.Append('"').Append(f.Name).Append("\":").Append(value);
                }
            }
            return sb.Append('}').ToString();
        }

        // The JSON text of a plain value, or null for a type that is left out
        static string Plain(object value, System.Type type)
        {
            if (type == typeof(string))
            {
                return System.Text.Json.JsonSerializer.Serialize(value == null ? "" : (string)value, options);
            }
            if (type == typeof(bool))
            {
                return (bool)value ? "true" : "false";
            }
            if (type == typeof(int) || type.IsEnum)
            {
                return System.Convert.ToInt32(value).ToString(CultureInfo.InvariantCulture);
            }
            if (type == typeof(float))
            {
                string s = ((float)value).ToString("R", CultureInfo.InvariantCulture);
                if (s.IndexOf('.') < 0 && s.IndexOf('E') < 0)
                {
                    s += ".0";
                }
                return s;
            }
            // Fields of any other type, such as arrays, lists, double, long, Vector2 or nested
            // [Serializable] classes, are left out of the text here, where Unity's ToJson writes
            // them.
            return null;
        }
    }
}
