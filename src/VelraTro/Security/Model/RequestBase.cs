using Microsoft.Extensions.Logging;
using System;

namespace VelraTro.Security.Model
{
    /// <summary>
    /// Base of an API call: every other public property becomes a request parameter.
    /// </summary>
    public abstract class RequestBase
    {
        [NotParameter]
        public ILogger Logger { get; set; }

        [NotParameter]
        public Uri EndPointBaseUri { get; set; }
    }
}
