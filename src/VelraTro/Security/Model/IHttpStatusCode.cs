/*
 * Marks a response type that is parsed even when the status reports failure.
 */
namespace VelraTro.Security.Model
{
    public interface IHttpStatusCode
    {
    }
}
