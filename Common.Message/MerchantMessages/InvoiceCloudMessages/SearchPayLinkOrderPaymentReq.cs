/*
 * Request message with an integer Id and a decimal MerchantId, both defaulting to zero when unset.
 */
using System;
using System.Collections.Generic;
using Framework.Definitions.Transform;

namespace Common.Message.MerchantMessages.InvoiceCloudMessages
{
    public class SearchPayLinkOrderPaymentReq : TransformRequestBase
    {
        public int Id { get; set; }
        public decimal MerchantId { get; set; }
    }
}
