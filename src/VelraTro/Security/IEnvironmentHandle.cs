/*
 * Contract for an injectable environment handler that reads base info per channel and writes
 * readings, alarm logs and alarm status changes, with the overload chosen by argument type.
 */
using VelraTro.Security.Model;
using VelraTro.Model;
using System.Threading.Tasks;

namespace VelraTro.Security
{
    public interface IEnvironmentHandle : IDependency
    {
        IDownstreamEnvironmentService DownstreamService { get; set; }

        Task<EnvironmentBaseInfo> GetAsync(string channel);
        Task<bool> WriteAsync(EnvironmentItem item);
        Task<bool> WriteAsync(EnvironmentAlarmLog item);
        Task<bool> WriteAsync(EnvironmentAlarmStatusChangeLog item);
    }
}
