/*
 * Holds extra details for one transaction, found by TransactionId: device fingerprint, IP address,
 * source, and installment months when set.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class TransactionDetails
    {
        public long Id { get; set; }
        public string DeviceFingerprint { get; set; }
        public int? InstallmentMonths { get; set; }
        public string IPAddress { get; set; }
        public long TransactionId { get; set; }
        public string TxnSource { get; set; }
    }
}
