/*
 * Answer to a QR request. It holds the QR payload (ISOQR), the transaction identifiers and date,
 * the validity, the merchant name, and flags for the mVisa and Tahweel schemes and for an inactive
 * merchant or terminal.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages.PayLink
{
    public class GenerateQRRes : PayLinkResponseBase
    {
        public bool InActiveMerchantOrTerminal { get; set; }
        public bool IsmVisaQR { get; set; }
        public string ISOQR { get; set; }
        public bool IsTahweelQR { get; set; }
        public string MerchantReference { get; set; }
        public string MName { get; set; }
        public int ReceiverCountryId { get; set; }
        public string ResCode { get; set; }
        /// <summary>
        /// A nullable int, unlike the long SystemReference of other responses, so it may be absent.
        /// </summary>
        public int? SystemReference { get; set; }
        public string TxnDate { get; set; }
        public long TxnId { get; set; }
        public string Validity { get; set; }
    }
}
