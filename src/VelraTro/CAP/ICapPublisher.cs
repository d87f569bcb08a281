using System;
using System.Threading.Tasks;

namespace VelraTro.CAP
{
    /// <summary>
    /// The message bus; the library's caller hands one in.
    /// </summary>
    public interface ICapPublisher
    {
        Task PublishAsync<T>(string name, T contentObj, TimeSpan delayTime = default);
    }
}
