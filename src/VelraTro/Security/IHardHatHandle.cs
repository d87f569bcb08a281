/*
 * Contract for an injectable handler that writes hard hat realtime logs and SOS alarm logs, each
 * overload reporting success as a bool.
 */
using VelraTro.Security.Model;
using VelraTro.Model;
using System.Threading.Tasks;

namespace VelraTro.Security
{
    public interface IHardHatHandle : IDependency
    {
        IDownstreamHardHatService DownstreamService { get; set; }
        Task<bool> WriteAsync(HardHatRealtimeLog item);
        Task<bool> WriteAsync(HardHatSOSAlarmLog item);
    }
}
