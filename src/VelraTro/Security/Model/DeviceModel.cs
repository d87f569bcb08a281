/*
 * Declares one empty model class that has no properties.
 */
namespace VelraTro.Security.Model
{
    public class DeviceModel
    {
    }
}
