/*
 * Contract for an injectable handler that writes WatermeterLog entries and reports success as a
 * bool.
 */
using VelraTro.Security.Model;
using VelraTro.Model;
using System.Threading.Tasks;

namespace VelraTro.Security
{
    public interface IWatermeterHandle : IDependency
    {
        IDownstreamWatermeterService DownstreamService { get; set; }
        Task<bool> WriteAsync(WatermeterLog item);
    }
}
