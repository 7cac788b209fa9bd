/*
 * Save reply returning a long MerchantRequestId, the same key that FetchSupportTicketReq takes.
 */
using System.Collections.Generic;
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;

namespace Common.Message.SupportTicketMessages
{
    public class SaveSupportTicketRes : TransformResponseBase
    {
        public long MerchantRequestId { get; set; }
    }
}
