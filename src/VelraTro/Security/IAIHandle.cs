/*
 * Contract for an injectable AI handler: two WriteAsync overloads, chosen by argument type, store
 * list items or stats and report success as a bool, and GetAsync looks items up by channel and
 * md5.
 */
using VelraTro.Security.Model;
using VelraTro.Model;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace VelraTro.Security
{
    public interface IAIHandle : IDependency
    {
        IDownstreamAIService DownstreamService { get; set; }
        Task<bool> WriteAsync(AIListItem item);
        Task<bool> WriteAsync(AIStats item);
        Task<IEnumerable<AIListItem>> GetAsync(string channel, string md5);
    }
}
