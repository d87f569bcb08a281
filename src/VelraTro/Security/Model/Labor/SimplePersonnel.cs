/*
 * Holds the numeric Pin that WriteAsync resolves from EmployeePin.
 */
namespace VelraTro.Security.Model.Labor
{
    public class SimplePersonnel
    {
        public long Pin { get; set; }
    }
}
