/*
 * Contract for an injectable handler that reads wastewater base info per channel and writes
 * wastewater logs, reporting success.
 */
using VelraTro.Security.Model;
using VelraTro.Model;
using System.Threading.Tasks;

namespace VelraTro.Security
{
    public interface IWastewaterHandle : IDependency
    {
        IDownstreamWastewaterService DownstreamService { get; set; }
        Task<WastewaterBaseInfo> GetAsync(string channel);
        Task<bool> WriteAsync(WastewaterLog item);
    }
}
