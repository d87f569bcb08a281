using System;
using System.Reflection;

namespace VelraTro.Security.Model
{
    public abstract class ResponseBase
    {
        /// <summary>
        /// Copies each public property onto T's writable property of the same name and type.
        /// </summary>
        public T Convert<T>() where T : ResponseBase
        {
            var result = Activator.CreateInstance<T>();
            foreach (var source in GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                var target = typeof(T).GetProperty(source.Name, BindingFlags.Public | BindingFlags.Instance);
                if (target != null && target.CanWrite && target.PropertyType == source.PropertyType)
                    target.SetValue(result, source.GetValue(this));
            }

            return result;
        }
    }
}
