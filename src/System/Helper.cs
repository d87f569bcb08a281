using System.ComponentModel;

namespace System
{
    internal static class Helper
    {
        /// <summary>
        /// A type counts as complex when it cannot be built from a string.
        /// </summary>
        internal static bool IsComplexType(this Type type)
        {
            return !type.CanConvertFromString();
        }

        private static bool CanConvertFromString(this Type destinationType)
        {
            // Nullable wrappers are unwrapped so int? is judged like int.
            destinationType = Nullable.GetUnderlyingType(destinationType) ?? destinationType;
            return destinationType.IsSimpleType() || TypeDescriptor.GetConverter(destinationType).CanConvertFrom(typeof(string));
        }
    }
}
