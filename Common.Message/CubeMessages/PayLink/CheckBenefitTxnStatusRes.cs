/*
 * Status of a Benefit payment: whether it is paid, through what and by whom, its system, network,
 * merchant and external references, its amount, and its date.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages.PayLink
{
    public class CheckBenefitTxnStatusRes : PayLinkResponseBase
    {
        public int AmountTrxn { get; set; }
        /// <summary>
        /// The date comes twice, as a nullable DateTime here and as the string TxnDate.
        /// </summary>
        public DateTime? Date { get; set; }
        public string ExternalTxnId { get; set; }
        public bool IsPaid { get; set; }
        public string MerchantReference { get; set; }
        public string NetworkReference { get; set; }
        public string PaidThrough { get; set; }
        public string PayerName { get; set; }
        public long SystemReference { get; set; }
        public string SystemTxnId { get; set; }
        public string TxnDate { get; set; }
    }
}
