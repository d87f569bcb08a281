/*
 * Declares two empty log classes that have no properties.
 */
namespace VelraTro.Security.Model
{
    public class HardHatRealtimeLog
    {
    }

    public class HardHatSOSAlarmLog
    {
    }
}
