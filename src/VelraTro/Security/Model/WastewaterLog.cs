/*
 * Declares two empty model classes that have no properties.
 */
namespace VelraTro.Security.Model
{
    public class WastewaterLog
    {
    }

    public class WastewaterBaseInfo
    {
    }
}
