/*
 * Carries one MerchantRequest entity to be saved as a support ticket.
 */
using System.Collections.Generic;
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;

namespace Common.Message.SupportTicketMessages
{
    public class SaveSupportTicketReq : TransformRequestBase
    {
        public MerchantRequest MerchantRequest { get; set; }
    }
}
