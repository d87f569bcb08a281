/*
 * Declares four empty environment model classes that have no properties.
 */
namespace VelraTro.Security.Model
{
    public class EnvironmentItem
    {
    }

    public class EnvironmentBaseInfo
    {
    }

    public class EnvironmentAlarmLog
    {
    }

    public class EnvironmentAlarmStatusChangeLog
    {
    }
}
