/*
 * Declares three empty model classes that have no properties.
 */
namespace VelraTro.Security.Model
{
    public class BasalTroughAccount
    {
    }

    public class MpsItem
    {
    }

    public class MpsDataItem
    {
    }
}
