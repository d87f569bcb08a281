/*
 * Declares eight empty lifter model classes, none of which has any properties. They cover base
 * info, thresholds, logs and drivers.
 */
namespace VelraTro.Security.Model
{
    public class LifterItem
    {
    }

    public class LifterBaseInfo
    {
    }

    public class LifterAlarmThreshold
    {
    }

    public class LifterAlarmLog
    {
    }

    public class LifterImageLog
    {
    }

    public class LifterWorkLog
    {
    }

    public class LifterDriver
    {
    }

    public class LifterDriverCheckInLog
    {
    }
}
