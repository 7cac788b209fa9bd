/*
 * Save reply returning the message's long MerchantRequestMessageId, zero when unset.
 */
using System.Collections.Generic;
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;

namespace Common.Message.SupportTicketMessages
{
    public class SaveTicketMessageRes : TransformResponseBase
    {
        public long MerchantRequestMessageId { get; set; }
    }
}
