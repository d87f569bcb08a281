/*
 * Contract for an injectable service, carrying a settable DeviceModel, that subscribes to a single
 * channel or to a sequence of channels.
 */
using VelraTro.Security.Model;
using VelraTro.Model;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace VelraTro.Security
{
    public interface IHardwareSubscribeService : IDependency
    {
        DeviceModel DeviceModel { get; set; }

        Task SubscribeAsync(string channel);
        Task SubscribeAsync(IEnumerable<string> channels);
    }
}
