/*
 * Names one punch type, Kaoqin (value 0); any other value is an unnamed cast.
 */
namespace VelraTro.Security.Model
{
    public enum AttendanceItemType
    {
        Kaoqin
    }
}
