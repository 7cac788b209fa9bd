/*
 * Holds extra card and token strings for one transaction, joined by the non-nullable
 * TransactionId. CaptureDate is kept as a string, not a DateTime.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class NPSTransactionDetails
    {
        public long Id { get; set; }
        public string CaptureDate { get; set; }
        public string EncryptedCardNo { get; set; }
        public string ExternalReceiptToken { get; set; }
        public string Token3D { get; set; }
        public long TransactionId { get; set; }
    }
}
