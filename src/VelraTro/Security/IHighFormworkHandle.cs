/*
 * Contract for an injectable handler that writes high formwork sensor and type records, with the
 * overload chosen by argument type.
 */
using System.Threading.Tasks;
using VelraTro.Security.Model;
using VelraTro.Model;

namespace VelraTro.Security
{
    public interface IHighFormworkHandle : IDependency
    {
        IDownstreamHighFormworkService DownstreamService { get; set; }

        Task<bool> WriteAsync(HighFormworkSensor item);
        Task<bool> WriteAsync(HighFormworkType item);
    }
}
