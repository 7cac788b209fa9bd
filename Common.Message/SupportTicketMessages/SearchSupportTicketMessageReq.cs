/*
 * Message search for one ticket by RequestId, with DisplayStart and DisplayLength ints that
 * nothing here bounds, so zero or negative values pass through.
 */
using System.Collections.Generic;
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;

namespace Common.Message.SupportTicketMessages
{
    public class SearchSupportTicketMessageReq : TransformRequestBase
    {
        public long RequestId { get; set; }
        public int DisplayStart { get; set; }
        public int DisplayLength { get; set; }
    }
}
