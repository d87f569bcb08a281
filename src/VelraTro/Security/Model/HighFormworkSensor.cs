/*
 * Declares two empty model classes that have no properties.
 */
namespace VelraTro.Security.Model
{
    public class HighFormworkSensor
    {
    }

    public class HighFormworkType
    {
    }
}
