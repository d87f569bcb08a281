/*
 * Marks a property that is never sent as a request parameter.
 */
using System;

namespace VelraTro.Security.Model
{
    [AttributeUsage(AttributeTargets.Property)]
    public class NotParameterAttribute : Attribute
    {
    }
}
