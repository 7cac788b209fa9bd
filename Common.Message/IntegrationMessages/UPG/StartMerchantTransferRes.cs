/*
 * Result of starting a merchant transfer: a success flag, a message, the transaction id and the
 * ISO QR string.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.UPG
{
    public class StartMerchantTransferRes
    {
        public string ISOQR { get; set; }
        public string Message { get; set; }
        public bool Success { get; set; }
        public long TxnId { get; set; }
    }
}
