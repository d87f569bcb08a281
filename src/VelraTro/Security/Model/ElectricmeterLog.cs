/*
 * Declares one empty log class that has no properties.
 */
namespace VelraTro.Security.Model
{
    public class ElectricmeterLog
    {
    }
}
