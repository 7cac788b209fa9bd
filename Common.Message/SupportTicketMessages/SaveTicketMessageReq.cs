/*
 * Carries one MerchantRequestMessage to save, with IsFromMerchantApp false unless set.
 */
using System.Collections.Generic;
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;

namespace Common.Message.SupportTicketMessages
{
    public class SaveTicketMessageReq : TransformRequestBase
    {
        public bool IsFromMerchantApp { get; set; }
        public MerchantRequestMessage MerchantRequestMessage { get; set; }
    }
}
