/*
 * Declares four empty update request classes that have no properties.
 */
namespace VelraTro.Security.Model
{
    public class UpdateItem
    {
    }

    public class UpdateUserItemRequest
    {
    }

    public class UpdateBioDataRequest
    {
    }

    public class UpdateEmployeeBioDataRequest
    {
    }
}
