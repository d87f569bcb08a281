namespace System
{
    /// <summary>
    /// Leaves a property out of column order.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class CommandIgnoreAttribute : Attribute
    {
    }
}
