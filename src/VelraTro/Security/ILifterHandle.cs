/*
 * Contract for an injectable lifter handler. It reads base info per channel and sets alarm
 * thresholds. WriteAsync overloads, chosen by argument type, store readings and alarm, image, work
 * and driver check-in logs, each reporting success as a bool.
 */
using VelraTro.Security.Model;
using VelraTro.Model;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace VelraTro.Security
{
    public interface ILifterHandle : IDependency
    {
        IDownstreamLifterService DownstreamService { get; set; }

        Task<LifterBaseInfo> GetAsync(string channel);
        Task<bool> SetThresholdAsync(LifterAlarmThreshold threshold);
        Task<bool> WriteAsync(LifterItem item);
        Task<bool> WriteAsync(LifterAlarmLog item);
        Task<bool> WriteAsync(LifterImageLog item);
        Task<bool> WriteAsync(LifterWorkLog item);
        Task<bool> WriteAsync(LifterDriverCheckInLog item);

        /// <summary>
        /// Both driver lookups are keyed by channel: one returns drivers, the next returns driver
        /// ids as longs.
        /// </summary>
        Task<IEnumerable<LifterDriver>> GetDriversAsync(string channel);
        Task<IEnumerable<long>> RemoveDriverIdsAsync(string channel);
    }
}
