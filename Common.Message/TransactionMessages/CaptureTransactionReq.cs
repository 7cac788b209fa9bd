/*
 * Request with a nullable amount, card fields and user credentials as plain strings; TransactionId
 * is an int here, while RefundTransactionReq uses a long.
 */
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.TransactionMessages
{
    public class CaptureTransactionReq : TransformRequestBase
    {
        public decimal? Amount { get; set; }
        public string CVV2 { get; set; }
        public string ExpiryDate { get; set; }
        public string PAN { get; set; }
        public int TransactionId { get; set; }
        public string UserName { get; set; }
        public string UserPassword { get; set; }
    }
}
