using System;
using System.Collections.Concurrent;

namespace Framework.Core
{
    /// <summary>
    /// The MoMo Pay requests that wait for their callback, by their external reference
    /// </summary>
    public static class MoMoPayCallBackManager
    {
        public static ConcurrentDictionary<Guid, PendingRequest> PendingRequests { get; } = new ConcurrentDictionary<Guid, PendingRequest>();
    }
}
