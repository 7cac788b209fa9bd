/*
 * Response that holds one page of inactive terminals and the count of all terminals that match,
 * for FetchInactiveTerminalTableReq.
 */
using Framework.Definitions.Transform;
using System.Collections.Generic;

namespace Common.Message.DasboardMessages
{
    public class FetchInactiveTerminalTableRes : TransformResponseBase
    {
        public List<DashboardTerminal> Terminals { get; set; }
        public int TotalCount { get; set; }
    }
}
