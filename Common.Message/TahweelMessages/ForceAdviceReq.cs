/*
 * Carries the fields of a forced advice referencing OriginalTransactionId: Amount and
 * ConvenienceFee are nullable decimals, Tips is a string, TransactionTypeID is a nullable int
 * code, and both merchant ids are strings.
 */
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.TahweelMessages
{
    public class ForceAdviceReq : TransformRequestBase
    {
        public string AdviceId { get; set; }
        public decimal? Amount { get; set; }
        public decimal? ConvenienceFee { get; set; }
        public string OriginalTransactionId { get; set; }
        public string QRcode { get; set; }
        public string ReceiverMerchantId { get; set; }
        public string ReceiverName { get; set; }
        public string SenderMerchantId { get; set; }
        public string Tips { get; set; }
        public int? TransactionTypeID { get; set; }
    }
}
