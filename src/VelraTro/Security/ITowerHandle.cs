/*
 * Contract for an injectable tower handler. It reads base info per channel and sets alarm
 * thresholds. WriteAsync overloads, chosen by argument type, store readings, alarm logs, alarm
 * status changes, work logs and driver check-in logs, each reporting success.
 */
using VelraTro.Security.Model;
using VelraTro.Model;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace VelraTro.Security
{
    public interface ITowerHandle : IDependency
    {
        IDownstreamTowerService DownstreamService { get; set; }

        Task<TowerBaseInfo> GetAsync(string channel);
        Task<bool> SetThresholdAsync(TowerAlarmThreshold threshold);
        Task<bool> WriteAsync(TowerItem item);
        Task<bool> WriteAsync(TowerAlarmLog item);
        Task<bool> WriteAsync(TowerAlarmStatusChangeLog item);
        Task<bool> WriteAsync(TowerWorkLog item);
        Task<bool> WriteAsync(TowerDriverCheckInLog item);

        /// <summary>
        /// Both driver lookups are keyed by channel: one returns drivers, the next returns driver
        /// ids as longs.
        /// </summary>
        Task<IEnumerable<TowerDriver>> GetDriversAsync(string channel);
        Task<IEnumerable<long>> RemoveDriverIdsAsync(string channel);
    }
}
