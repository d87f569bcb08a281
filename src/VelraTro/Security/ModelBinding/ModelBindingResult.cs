/*
 * Declares one empty result class that has no properties.
 */
namespace VelraTro.Security.ModelBinding
{
    public class ModelBindingResult
    {
    }
}
