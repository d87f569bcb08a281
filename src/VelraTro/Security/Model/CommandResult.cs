/*
 * Declares an empty class that CheckCommandResultAsync publishes unchanged.
 */
namespace VelraTro.Security.Model
{
    public class CommandResult
    {
    }
}
