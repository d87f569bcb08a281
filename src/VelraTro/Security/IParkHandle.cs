/*
 * Contract for an injectable parking handler that checks command results and lists command items
 * per sn. It also writes vehicle items, or a car event tied to an sn, with the overload chosen by
 * argument type.
 */
using VelraTro.Security.Model;
using VelraTro.Model;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace VelraTro.Security
{
    public interface IParkHandle : IDependency
    {
        IDownstreamParkService DownstreamService { get; set; }

        Task<bool> CheckCommandResultAsync(CommandResult command);
        Task<IEnumerable<string>> GetCommandItemListAsync(string sn);

        Task<bool> WriteAsync(VehicleItem item);
        Task<bool> WriteAsync(string sn, CarEvent carEvent);
    }
}
