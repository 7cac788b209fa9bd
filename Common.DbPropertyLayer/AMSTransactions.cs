/*
 * Holds one transaction row with its amount, fees, tips, net amount, and settlement, withdrawal
 * and suspect flags. The row links to a transaction by TxnId and to a merchant by the optional
 * MerchantRefID.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class AMSTransactions
    {
        public decimal AcqFees { get; set; }
        public decimal Amount { get; set; }
        public int AMSTransactionId { get; set; }
        public decimal? ConsumerAmount { get; set; }
        public decimal ConvFees { get; set; }
        /// <summary>
        /// CRDRType is a decimal and not a TxnAction value, so mapping it to credit or debit needs
        /// an explicit conversion.
        /// </summary>
        public decimal CRDRType { get; set; }
        public DateTime? CreateDateTime { get; set; }
        public bool IsSettled { get; set; }
        public bool IsWithdrawal { get; set; }
        public decimal MDRCalcValue { get; set; }
        public int? MerchantRefID { get; set; }
        public decimal NetAmount { get; set; }
        public decimal Tips { get; set; }
        public int TransactionTypeId { get; set; }
        public long TxnId { get; set; }
        public DateTime UpdateDateTime { get; set; }
        public bool IsSuspect { get; set; }
        public string ExternalReferenceId { get; set; }
    }
}
