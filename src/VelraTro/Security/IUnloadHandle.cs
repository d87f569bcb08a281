/*
 * Contract for an injectable unload handler that reads base info per channel and writes unload
 * items, reporting success as a bool.
 */
using VelraTro.Security.Model;
using VelraTro.Model;
using System.Threading.Tasks;

namespace VelraTro.Security
{
    public interface IUnloadHandle : IDependency
    {
        IDownstreamUnloadService DownstreamService { get; set; }
        Task<UnloadBaseInfo> GetAsync(string channel);
        Task<bool> WriteAsync(UnloadItem item);
    }
}
