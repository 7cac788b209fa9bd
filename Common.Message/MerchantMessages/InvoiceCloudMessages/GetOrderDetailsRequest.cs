/*
 * Request message with a string Id alongside decimal MerchantId and TerminalId, which default to
 * zero when unset.
 */
using System;
using System.Collections.Generic;
using Framework.Definitions.Transform;

namespace Common.Message.MerchantMessages.InvoiceCloudMessages
{
    public class GetOrderDetailsRequest : TransformRequestBase
    {
        public string Id { get; set; }
        public decimal MerchantId { get; set; }
        public decimal TerminalId { get; set; }
    }
}
