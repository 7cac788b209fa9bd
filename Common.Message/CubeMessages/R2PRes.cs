/*
 * The answer to a request to pay, built on the framework's ResponseBase. It carries the QR and its
 * validity, the merchant's and receiver's details, SystemReference and TxnId as longs, the date,
 * and the external request and response as raw text.
 */
using System;
using System.Collections.Generic;
using Framework.Definitions;

namespace Common.Message.CubeMessages
{
    public class R2PRes : ResponseBase
    {
        public string ExternalRequest { get; set; }
        public string ExternalResponse { get; set; }
        public string ISOQR { get; set; }
        public string MerchantReference { get; set; }
        public string Message { get; set; }
        public string MName { get; set; }
        public string MoMoPayR2PRef { get; set; }
        public string ReceiverAccountNumber { get; set; }
        public string ReceiverName { get; set; }
        public string ReceiverScheme { get; set; }
        public long SystemReference { get; set; }
        public string TxnDate { get; set; }
        public long TxnId { get; set; }
        public string Validity { get; set; }
    }
}
