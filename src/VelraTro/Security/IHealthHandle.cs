/*
 * Contract for an injectable health handler that reads base info per channel and writes health
 * items, reporting success as a bool.
 */
using VelraTro.Security.Model;
using VelraTro.Model;
using System.Threading.Tasks;

namespace VelraTro.Security
{
    public interface IHealthHandle : IDependency
    {
        IDownstreamHealthService DownstreamService { get; set; }
        Task<HealthBaseInfo> GetAsync(string channel);
        Task<bool> WriteAsync(HealthItem item);
    }
}
