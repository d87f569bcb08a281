/*
 * Declares an empty interface that has no members at all.
 */
namespace VelraTro.Model
{
    public interface IDependency
    {
    }
}
