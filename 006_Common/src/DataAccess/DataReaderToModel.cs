using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;

namespace Common.DataAccess
{
    /// <summary>
    /// Builds a T from the current row of a reader: each column goes to the writable public
    /// property of the same name (case ignored), converted to its type (enums from numbers or
    /// names, Nullable&lt;&gt; types). NULL leaves the property at its default;
    /// columns without a property are skipped.
    /// </summary>
    public static class DataReaderToModel<T> where T : new()
    {
        private static readonly Dictionary<string, PropertyInfo> Properties = LoadProperties();

        public static T ToModel(IDataReader reader)
        {
            T model = new T();
            for (int i = 0; i < reader.FieldCount; i++)
            {
                PropertyInfo p;
                if (!Properties.TryGetValue(reader.GetName(i), out p) || reader.IsDBNull(i)) continue;
                p.SetValue(model, ConvertTo(reader.GetValue(i), p.PropertyType), null);
            }
            return model;
        }

        private static object ConvertTo(object value, Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type.IsInstanceOfType(value)) return value;
            if (type.IsEnum)
            {
                return value is string ? Enum.Parse(type, (string)value, true) : Enum.ToObject(type, Convert.ToInt64(value));
            }
            if (type == typeof(string)) return value is byte[] ? System.Text.Encoding.UTF8.GetString((byte[])value) : Convert.ToString(value);
            return Convert.ChangeType(value, type);
        }

        private static Dictionary<string, PropertyInfo> LoadProperties()
        {
            Dictionary<string, PropertyInfo> props = new Dictionary<string, PropertyInfo>(StringComparer.OrdinalIgnoreCase);
            foreach (PropertyInfo p in typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (p.CanWrite && p.GetIndexParameters().Length == 0 && !props.ContainsKey(p.Name)) props.Add(p.Name, p);
            }
            return props;
        }
    }
}
