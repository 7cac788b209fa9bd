/*
 * Asks for one support ticket by its long MerchantRequestId, which reads zero when unset.
 */
using System.Collections.Generic;
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;

namespace Common.Message.SupportTicketMessages
{
    public class FetchSupportTicketReq : TransformRequestBase
    {
        public long MerchantRequestId { get; set; }
    }
}
