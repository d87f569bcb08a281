/*
 * Contract for an injectable handler that reads FuelCnsm base info per channel and writes FuelCnsm
 * items, reporting success.
 */
using System.Threading.Tasks;
using VelraTro.Security.Model;
using VelraTro.Model;

namespace VelraTro.Security
{
    public interface IFuelCnsmHandle : IDependency
    {
        IDownstreamFuelCnsmService DownstreamService { get; set; }
        
        Task<FuelCnsmBaseInfo> GetAsync(string channel);
        Task<bool> WriteAsync(FuelCnsmItem item);
    }
}
