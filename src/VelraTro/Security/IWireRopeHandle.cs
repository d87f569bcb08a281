/*
 * Contract for an injectable handler that reads wire rope base info per channel and writes wire
 * rope items, reporting success.
 */
using VelraTro.Security.Model;
using VelraTro.Model;
using System.Threading.Tasks;

namespace VelraTro.Security
{
    public interface IWireRopeHandle : IDependency
    {
        IDownstreamWireRopeService DownstreamService { get; set; }
        Task<WireRopeBaseInfo> GetAsync(string channel);
        Task<bool> WriteAsync(WireRopeItem item);
    }
}
