/*
 * Response to a capture that carries the references it produced (external transaction id, auth
 * code, network and merchant references, receipt number, numeric system reference) and a message.
 */
using System;
using System.Collections.Generic;
using Framework.Definitions;

namespace Common.Message.Framework.core
{
    public class CaptureTransactionBaseRes : ResponseBase
    {
        public string ExternalTxnId { get; set; }
        public string AuthCode { get; set; }
        public string MerchantReference { get; set; }
        public string Message { get; set; }
        public string NetworkReference { get; set; }
        public string ReceiptNumber { get; set; }
        public long SystemReference { get; set; }
    }
}
