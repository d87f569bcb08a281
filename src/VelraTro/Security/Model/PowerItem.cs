/*
 * Declares four empty power model classes that have no properties.
 */
namespace VelraTro.Security.Model
{
    public class PowerItem
    {
    }

    public class PowerBaseInfo
    {
    }

    public class PowerAlarmLog
    {
    }

    public class PowerAlarmStatusChangeLog
    {
    }
}
