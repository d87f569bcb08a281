/*
 * Declares two empty model classes that have no properties.
 */
namespace VelraTro.Security.Model
{
    public class UnloadItem
    {
    }

    public class UnloadBaseInfo
    {
    }
}
