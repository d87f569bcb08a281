/*
 * Reflection helpers that map text onto object properties, plus thin Type wrappers over
 * GetTypeInfo. A property is found by case-insensitive name, by ColumnAttribute name, or by
 * position in a list ordered by ColumnAttribute.Order that excludes CommandIgnoreAttribute
 * properties. Lookups and ordered lists are cached in static concurrent dictionaries, so
 * reflection cost is paid on the first call per key. GetOrCreateInstance builds an object from
 * regex name/value matches or from separated values, creating it lazily so that input with nothing
 * usable yields null.
 */
using System.Collections.Concurrent;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using VelraTro.Security;

namespace System
{
    /// <summary>
    /// The type extensions class
    /// </summary>
    public static class TypeExtensions
    {
        /// <summary>
        /// IgnoreCase lets GetProperty match a name in any case. Only public instance properties
        /// are considered.
        /// </summary>
        private const BindingFlags flags = BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.Instance | BindingFlags.SetProperty;

        /// <summary>
        /// Keyed by the type's full name plus the name exactly as passed, so "Name" and "name" get
        /// separate entries even though both resolve to the same property.
        /// </summary>
        private static readonly LazyConcurrentDictionary<string, PropertyInfo> TypeProperties = new LazyConcurrentDictionary<string, PropertyInfo>();
        /// <summary>
        /// Ordered property lists per type, shared by Property(name), Property(index) and
        /// GetOrderProperties.
        /// </summary>
        private static readonly LazyConcurrentDictionary<Type, PropertyInfo[]> TypeOrderProperties = new LazyConcurrentDictionary<Type, PropertyInfo[]>();

        private static readonly LazyConcurrentDictionary<Type, Type[]> TypeGenericTypeArguments = new LazyConcurrentDictionary<Type, Type[]>();

        /// <summary>
        /// Determines whether the specified interface is implemented.
        /// </summary>
        /// <typeparam name="TInterface">The type of the interface.</typeparam>
        /// <param name="type">The type.</param>
        /// <returns><c>true</c> if the specified type is implemented; otherwise, <c>false</c>.</returns>
        public static bool IsImplemented<TInterface>(this Type type)
        {
            // Checks for an exact match among the interfaces the type implements. A closed
            // IEnumerable<int> does not match the open IEnumerable<>, and an interface type is not
            // counted as implementing itself.
            return type.GetInterfaces().Any(t => t.Equals(typeof(TInterface)));
        }

        /// <summary>
        /// Determines whether the specified type is enumerable.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns><c>true</c> if the specified type is enumerable; otherwise, <c>false</c>.</returns>
        public static bool IsEnumerable(this Type type)
        {
            // String is excluded even though it implements IEnumerable, so text is treated as a
            // scalar.
            return type != typeof(string) && type.IsImplemented<System.Collections.IEnumerable>();
        }

        /// <summary>
        /// Gets the generic type arguments.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns>
        /// A Type array.
        /// </returns>
        public static Type[] GetGenericTypeArguments(this Type type)
        {
            // The factory returns null for non-enumerable types. List<int> gives [int] from its
            // own arguments, and a non-generic class implementing IEnumerable<string> gives
            // [string] from its interfaces.
            return TypeGenericTypeArguments.GetOrAdd(type, ty =>
            {
                Type[] types = null;

                if (type.IsEnumerable())
                {
                    types = ty.GenericTypeArguments;

                    // Falls back to the first implemented interface with type arguments. If none
                    // has any, the loop ends holding the last interface's empty array.
                    if (types == null || types.Length == 0)
                        foreach (var intfc in type.GetInterfaces())
                        {
                            types = intfc.GenericTypeArguments;
                            if (types != null && types.Length != 0) break;
                        }
                }

                return types;
            });
        }

        public static PropertyInfo Property(this Type type, string propertyName)
        {
            string key = type.FullName + "." + propertyName;
            return TypeProperties.GetOrAdd(key, x =>
            {
                // Tries a direct name match first. The Column-name fallback runs only when no
                // property has the name itself.
                var pi = type.GetProperty(propertyName, flags);
                if (pi == null)
                {
                    // OrderBy on the nullable Order puts properties without a Column order (null)
                    // before ordered ones. Equal keys keep their GetProperties order.
                    var ps = TypeOrderProperties.GetOrAdd(type, t => t.GetProperties(flags).Where(p => !p.IsDefined(typeof(CommandIgnoreAttribute))).OrderBy(p => p.GetCustomAttribute<ColumnAttribute>(true)?.Order).ToArray());
                    pi = ps.FirstOrDefault(p => {
                        var col = p.GetCustomAttribute<ColumnAttribute>(true);
                        // A Column with only Order set has no Name and matches nothing.
                        return col != null && string.Equals(col.Name, propertyName, StringComparison.OrdinalIgnoreCase);
                    });
                }

                return pi;
            });
        }

        public static PropertyInfo Property<TAttribute>(this Type type) where TAttribute : Attribute => type.GetOrderProperties()?.FirstOrDefault(p => p.IsDefined(typeof(TAttribute)));

        /// <summary>
        /// The index is a position in the Column-ordered list. An index at or past the end returns
        /// null.
        /// </summary>
        public static PropertyInfo Property(this Type type, int index)
        {
            var props = type.GetOrderProperties();
            if (index < props.Length) return props[index];

            return null;
        }

        public static PropertyInfo[] GetOrderProperties(this Type type) => TypeOrderProperties.GetOrAdd(type, t => t.GetProperties(flags).Where(p => !p.IsDefined(typeof(CommandIgnoreAttribute))).OrderBy(p => p.GetCustomAttribute<ColumnAttribute>(true)?.Order).ToArray());

        /// <summary>
        /// Gets or create instance.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="match">The match.</param>
        /// <returns>
        /// A new Object.
        /// </returns>
        public static object GetOrCreateInstance(this Type type, Match match)
        {
            string name;
            string value;
            object obj = null;

            // Walks every match. Each match needs named groups "name" and "value", and pairs with
            // a blank part or an unknown name are skipped. Matches Id=5 and Foo=x on a type with
            // only Id yield one instance whose Id is set from "5" through ChangeType.
            while (match.Success)
            {
                name = match.Groups["name"].Value?.Trim();
                value = match.Groups["value"].Value?.Trim();

                if (!string.IsNullOrWhiteSpace(name) && !string.IsNullOrWhiteSpace(value))
                {
                    var pi = Property(type, name);
                    if (pi != null)
                    {
                        // The object is created on the first pair that names a known property, so
                        // input with no known names returns null. A later pair for the same name
                        // overwrites an earlier one.
                        if (obj == null) obj = Activator.CreateInstance(type);
                        pi.SetValue(obj, value.ChangeType(pi.PropertyType));
                    }
                }

                match = match.NextMatch();
            }

            return obj;
        }

        /// <summary>
        /// Gets or create instance.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="content">The content.</param>
        /// <param name="separator">The separator.</param>
        /// <returns>
        /// A new Object.
        /// </returns>
        public static object GetOrCreateInstance(this Type type, string content, params char[] separator)
        {
            // Position i maps to the i-th ordered property. "a,,3" split on ',' sets properties 0
            // and 2; the empty middle field is skipped but still uses index 1.
            var values = content.Split(separator);
            object obj = null;

            for (int i = 0; i < values.Length; i++)
            {
                var value = values[i]?.Trim();
                if (!string.IsNullOrWhiteSpace(value))
                {
                    // The instance is created for any non-blank field, even one past the property
                    // count, so the result is null only when every field is blank.
                    if (obj == null) obj = Activator.CreateInstance(type);
                    var pi = Property(type, i);
                    if ( pi != null) pi.SetValue(obj, value.ChangeType(pi.PropertyType));
                }
            }

            return obj;
        }

        public static MethodInfo Method(this Delegate d)
        {
            return d.GetMethodInfo();
        }

        public static MemberTypes MemberType(this System.Reflection.MemberInfo memberInfo)
        {
            return memberInfo.MemberType;
        }

        /// <summary>
        /// This wrapper and those below forward to the same-named TypeInfo members.
        /// </summary>
        public static bool ContainsGenericParameters(this Type type)
        {
            return type.GetTypeInfo().ContainsGenericParameters;
        }

        public static bool IsInterface(this Type type)
        {
            return type.GetTypeInfo().IsInterface;
        }

        public static bool IsGenericType(this Type type)
        {
            return type.GetTypeInfo().IsGenericType;
        }

        public static bool IsGenericTypeDefinition(this Type type)
        {
            return type.GetTypeInfo().IsGenericTypeDefinition;
        }

        public static Type BaseType(this Type type)
        {
            return type.GetTypeInfo().BaseType;
        }

        public static System.Reflection.Assembly Assembly(this Type type)
        {
            return type.GetTypeInfo().Assembly;
        }

        public static bool IsEnum(this Type type)
        {
            return type.GetTypeInfo().IsEnum;
        }

        public static bool IsClass(this Type type)
        {
            return type.GetTypeInfo().IsClass;
        }

        public static bool IsSealed(this Type type)
        {
            return type.GetTypeInfo().IsSealed;
        }

        public static bool IsAbstract(this Type type)
        {
            return type.GetTypeInfo().IsAbstract;
        }

        public static bool IsVisible(this Type type)
        {
            return type.GetTypeInfo().IsVisible;
        }

        public static bool IsValueType(this Type type)
        {
            return type.GetTypeInfo().IsValueType;
        }

        public static bool IsPrimitive(this Type type)
        {
            return type.GetTypeInfo().IsPrimitive;
        }

        /// <summary>
        /// Walks the base type chain comparing full names exactly; interfaces are compared by full
        /// name too and the match returned is the starting type.
        /// </summary>
        public static bool AssignableToTypeName(this Type type, string fullTypeName, bool searchInterfaces, [System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out Type? match)
        {
            // Starts with the type itself, so the type's own full name can match. The comparison
            // is ordinal and exact, so case and the generic argument form must match FullName.
            Type? current = type;
            while (current != null)
            {
                if (string.Equals(current.FullName, fullTypeName, StringComparison.Ordinal))
                {
                    match = current;
                    return true;
                }

                current = current.BaseType();
            }
            if (searchInterfaces)
            {
                // GetInterfaces on the starting type already includes interfaces inherited from
                // its bases, so one pass covers the whole chain.
                Type[] interfaces = type.GetInterfaces();
                foreach (Type interfaceType in interfaces)
                {
                    if (string.Equals(interfaceType.FullName, fullTypeName, StringComparison.Ordinal))
                    {
                        match = type;
                        return true;
                    }
                }
            }

            match = null;
            return false;
        }

        public static bool AssignableToTypeName(this Type type, string fullTypeName, bool searchInterfaces)
        {
            return type.AssignableToTypeName(fullTypeName, searchInterfaces, out _);
        }

        /// <summary>
        /// Walks the base chain and recurses into each interface's own interfaces, comparing Type
        /// references. A type that is itself interfaceType is not counted unless it appears among
        /// its own interfaces.
        /// </summary>
        public static bool ImplementInterface(this Type? type, Type interfaceType)
        {
            while (type != null)
            {
                var interfaceTypes = type.GetInterfaces();
                foreach (var it in interfaceTypes)
                {
                    if (it == interfaceType || (it != null && ImplementInterface(it, interfaceType)))
                    {
                        return true;
                    }
                }

                type = type.BaseType();
            }

            return false;
        }
    }
}
