/*
 * Declares eight empty tower model classes, none of which has any properties. They cover base
 * info, thresholds, logs and drivers.
 */
namespace VelraTro.Security.Model
{
    public class TowerItem
    {
    }

    public class TowerBaseInfo
    {
    }

    public class TowerAlarmThreshold
    {
    }

    public class TowerAlarmLog
    {
    }

    public class TowerAlarmStatusChangeLog
    {
    }

    public class TowerWorkLog
    {
    }

    public class TowerDriver
    {
    }

    public class TowerDriverCheckInLog
    {
    }
}
