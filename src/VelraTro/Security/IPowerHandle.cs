/*
 * Contract for an injectable power handler. It reads base info per channel, writes readings, alarm
 * logs and alarm status changes through type-chosen overloads, and marks a device online, each
 * reporting success.
 */
using VelraTro.Security.Model;
using VelraTro.Model;
using System.Threading.Tasks;

namespace VelraTro.Security
{
    public interface IPowerHandle : IDependency
    {
        IDownstreamPowerService DownstreamService { get; set; }
        Task<PowerBaseInfo> GetAsync(string channel);
        Task<bool> WriteAsync(PowerItem item);
        Task<bool> WriteAsync(PowerAlarmLog item);
        Task<bool> WriteAsync(PowerAlarmStatusChangeLog item);
        Task<bool> SetDeviceOnlineAsync(DeviceOnlineRequest request);
    }
}
