/*
 * Request identifying a customer receipt in which every field is a string, ids included, so
 * numeric ids such as TransactionId arrive as text and are not type-checked here.
 */
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.TransactionMessages
{
    public class FetchCustomerReceiptReq : TransformRequestBase
    {
        public string ExternalReceiptNo { get; set; }
        public string Lng { get; set; }
        public string MerchantId { get; set; }
        public string MerchantRefId { get; set; }
        public string ReceiptToken { get; set; }
        public string TransactionId { get; set; }
        public string Type { get; set; }
    }
}
