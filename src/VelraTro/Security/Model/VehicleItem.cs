/*
 * Declares two empty vehicle model classes that have no properties.
 */
namespace VelraTro.Security.Model
{
    public class VehicleItem
    {
    }

    public class CarEvent
    {
    }
}
