/*
 * NPG refund request carrying the amount, the original Transaction and its refund details, and the
 * card data. The card data covers the PAN, expiry, CVV, track 2, PIN block and chip data, along
 * with the current communication log id.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.NPGMessages
{
    public class RefundSaleNPGReq : TransformRequestBase
    {
        public decimal Amount { get; set; }
        /// <summary>
        /// Both this and OriginalMessageFormatId are nullable ints, so a request can leave the
        /// connection type and the original message format unset.
        /// </summary>
        public int? ConnectionTypeId { get; set; }
        public long CurrentCommunicationLog { get; set; }
        public string CVV { get; set; }
        public string DateExpiration { get; set; }
        public string ICCardSystemRelatedData { get; set; }
        public int? OriginalMessageFormatId { get; set; }
        public string PAN { get; set; }
        public string PinBlock { get; set; }
        public RefundTransactionDetails RefundTransactionDetails { get; set; }
        public string Track2Data { get; set; }
        public Transaction Transaction { get; set; }
    }
}
