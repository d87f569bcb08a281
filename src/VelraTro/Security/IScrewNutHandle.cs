/*
 * Contract for an injectable handler that writes ScrewNutDevice records and reports success as a
 * bool.
 */
using System.Threading.Tasks;
using VelraTro.Security.Model;
using VelraTro.Model;

namespace VelraTro.Security
{
    public interface IScrewNutHandle : IDependency
    {
        IDownstreamScrewNutService DownstreamService { get; set; }

        Task<bool> WriteAsync(ScrewNutDevice item);
    }
}
