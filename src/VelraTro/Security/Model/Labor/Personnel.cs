/*
 * Declares four empty personnel model classes that have no properties.
 */
namespace VelraTro.Security.Model.Labor
{
    public class Personnel
    {
    }

    public class IDCard
    {
    }

    public class PushBaseUserItem
    {
    }

    public class ProviderItem
    {
    }
}
