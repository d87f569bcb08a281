/*
 * Decides whether a type can be handled as a single string-convertible value. A type counts as
 * simple when it is one of the listed scalars or its TypeDescriptor converter accepts strings;
 * otherwise it is complex.
 */
using System.ComponentModel;

namespace System
{
    internal static class Helper
    {
        internal static bool IsComplexType(this Type type)
        {
            return !type.CanConvertFromString();
        }

        private static bool CanConvertFromString(this Type destinationType)
        {
            // Unwraps Nullable<T> first, so int? is judged the same as int.
            destinationType = Nullable.GetUnderlyingType(destinationType) ?? destinationType;
            return destinationType.IsSimpleType() || TypeDescriptor.GetConverter(destinationType).CanConvertFrom(typeof(string));
        }

        /// <summary>
        /// Primitives, enums, string, decimal, DateTime, DateTimeOffset, TimeSpan and Guid.
        /// </summary>
        internal static bool IsSimpleType(this Type type)
        {
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime) ||
                type == typeof(DateTimeOffset) || type == typeof(TimeSpan) || type == typeof(Guid);
        }

        internal static bool IsNullable(this Type type)
        {
            return Nullable.GetUnderlyingType(type) != null;
        }

        /// <summary>
        /// False for null and for a blank string.
        /// </summary>
        internal static bool HasVal(this object value)
        {
            // A string of spaces counts as no value, just like null.
            return value != null && !(value is string text && string.IsNullOrWhiteSpace(text));
        }
    }
}
