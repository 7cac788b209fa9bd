/*
 * Request carrying a recipient address, a receipt number, merchant ids, a channel and a
 * transaction id, all as strings. The ids therefore travel as text here and are null when unset.
 */
using System;
using System.Collections.Generic;
using Framework.Definitions.Transform;

namespace Common.Message.TransactionMessages
{
    public class SendtransactionReceiptReq : TransformRequestBase
    {
        public string EmailTo { get; set; }
        public string ExternalReceiptNo { get; set; }
        public string MerchantId { get; set; }
        public string MerchantRefId { get; set; }
        public string TransactionChannel { get; set; }
        public string TransactionId { get; set; }
    }
}
