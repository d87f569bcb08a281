/*
 * Declares four empty employee request and response classes with no properties.
 */
namespace VelraTro.Security.Model
{
    public class GetEmployeeRequest
    {
    }

    public class GetEmployeeResponse
    {
    }

    public class GetEmployeeIncrementRequest
    {
    }

    public class GetEmployeeIncrementResponse
    {
    }
}
