/*
 * Converts loosely typed values, such as strings from text input, to a target runtime type. It has
 * special cases for blanks, enums, generic types and a few types that can only be parsed from
 * strings.
 */
using System;

namespace VelraTro.Security
{
    public static class ObjectExtensions
    {
        public static object ChangeType(this object value, Type type)
        {
            // Null or blank input for a generic type yields a fresh instance: null for a
            // Nullable<T>, or an empty collection for a type like List<T>.
            if ((value == null || (value is string && string.IsNullOrWhiteSpace(value.ToString()))) && type.IsGenericType) return Activator.CreateInstance(type);
            if (value == null) return null;
            if (type == value.GetType()) return value;
            if (type.IsEnum)
            {
                if (value is string) return Enum.Parse(type, value as string);
                else return Enum.ToObject(type, value);
            }
            if (!type.IsInterface && type.IsGenericType)
            {
                // Any other generic type is built by converting the value to its first type
                // argument and passing the result to the constructor.
                Type innerType = type.GetGenericArguments()[0];
                object innerValue = ChangeType(value, innerType);
                return Activator.CreateInstance(type, new object[] { innerValue });
            }
            if (value is string && type == typeof(Guid)) return new Guid(value as string);
            if (value is string && type == typeof(Version)) return new Version(value as string);
            if (value is string && type == typeof(DateTimeOffset)) return DateTimeOffset.Parse(value as string);
            // Values that cannot go through Convert are returned unchanged rather than cast.
            if (!(value is IConvertible)) return value;
            return Convert.ChangeType(value, type);
        }

        public static T ChangeType<T>(this object value)
        {
            // Null or blank input gives default(T), so ChangeType<int>("  ") yields 0 without
            // parsing.
            return value == null || (value is string && string.IsNullOrWhiteSpace(value.ToString())) ? default(T) : (T)ChangeType(value, typeof(T));
        }
    }
}
