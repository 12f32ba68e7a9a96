using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace Common.Utilities.Helpers
{
    /// <summary>Enum members with their [Description] captions (the member name when there is none).</summary>
    public static class EnumHelper
    {
        /// <summary>Every member of the enum, in declaration order.</summary>
        public static List<EnumContext> GetEnumContextList(Type enumType)
        {
            return GetContexts(enumType, false);
        }

        /// <summary>The members not marked [Obsolete].</summary>
        public static List<EnumContext> GetEnumContextListWithNoObsolete(Type enumType)
        {
            return GetContexts(enumType, true);
        }

        public static string GetDescription(this Enum value)
        {
            if (value == null) return "";
            FieldInfo field = value.GetType().GetField(value.ToString());
            return field == null ? value.ToString() : Describe(field);
        }

        /// <summary>The caption of the member with this value; the number itself when no member has it.</summary>
        public static string GetDescription(Type enumType, int value)
        {
            return Enum.IsDefined(enumType, value) ? GetDescription((Enum)Enum.ToObject(enumType, value)) : value.ToString();
        }

        /// <summary>The member of the enum type with this value (boxed), for setting enum properties by reflection.</summary>
        public static object GetEnumObject(Type enumType, int value)
        {
            return Enum.ToObject(enumType, value);
        }

        /// <summary>The member named by the text (case ignored), or the default when none is.</summary>
        public static T GetEnumbyEnumTypeStr<T>(T defaultValue, string name) where T : struct
        {
            T result;
            return Enum.TryParse(name, true, out result) && Enum.IsDefined(typeof(T), result) ? result : defaultValue;
        }

        private static List<EnumContext> GetContexts(Type enumType, bool skipObsolete)
        {
            List<EnumContext> list = new List<EnumContext>();
            foreach (FieldInfo field in enumType.GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                if (skipObsolete && field.IsDefined(typeof(ObsoleteAttribute), false)) continue;
                list.Add(new EnumContext
                {
                    EnumValue = Convert.ToInt32(field.GetValue(null)),
                    EnumString = field.Name,
                    Description = Describe(field)
                });
            }
            return list;
        }

        private static string Describe(FieldInfo field)
        {
            DescriptionAttribute attr = (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
            return attr == null ? field.Name : attr.Description;
        }
    }
}
