/*
 * Contract for an injectable handler that reads an account by projectId and writes MpsItem or
 * MpsDataItem records, each write reporting success.
 */
using VelraTro.Security.Model;
using VelraTro.Model;
using System.Threading.Tasks;

namespace VelraTro.Security
{
    public interface IBasalTroughHandle : IDependency
    {
        IDownstreamBasalTroughService DownstreamService { get; set; }

        Task<BasalTroughAccount> GetAccountAsync(string projectId);
        Task<bool> WriteAsync(MpsItem item);
        Task<bool> WriteAsync(MpsDataItem item);
    }
}
