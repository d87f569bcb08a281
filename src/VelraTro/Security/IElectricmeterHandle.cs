/*
 * Contract for an injectable handler that writes ElectricmeterLog entries and reports success as a
 * bool.
 */
using VelraTro.Security.Model;
using VelraTro.Model;
using System.Threading.Tasks;

namespace VelraTro.Security
{
    public interface IElectricmeterHandle : IDependency
    {
        IDownstreamElectricmeterService DownstreamService { get; set; }
        Task<bool> WriteAsync(ElectricmeterLog item);
    }
}
