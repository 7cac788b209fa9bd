/*
 * Request to AMS that carries one transaction's data: its amount, fee, tip, net amount, type,
 * currency and terminal, the merchant, links to an original transaction, MomoPay amounts, and
 * flags that select withdrawal, update, net-amount or missing-transaction handling.
 */
using Common.Constants;
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.Framework.core
{
    public class AMSReq : TransformRequestBase
    {
        /// <summary>
        /// The amount is held as a whole number (long), whereas FeeAmount and TipAmount are strings
        /// and the MomoPay amounts are decimals.
        /// </summary>
        public long AmountTrxn { get; set; }
        public int? CurrencyID { get; set; }
        public string FeeAmount { get; set; }
        public bool IsSetNetAmount { get; set; }
        public bool IsUpdate { get; set; }
        public bool IsWithdrawal { get; set; }
        public bool IsWithdrawalTransaction { get; set; }
        public decimal? MDRCalcValue { get; set; }
        public Merchant Merchant { get; set; }
        public decimal MomoPayCommissionAmount { get; set; }
        public decimal MomoPayOrderTotalDeliveryAmount { get; set; }
        public int? OriginalMerchantRefId { get; set; }
        /// <summary>
        /// OriginalTrxnId, OriginalMerchantRefId and TxnOriginalDate point back to the transaction
        /// this one relates to.
        /// </summary>
        public long OriginalTrxnId { get; set; }
        public DateTime? SettlementDate { get; set; }
        public string TerminalID { get; set; }
        public string TipAmount { get; set; }
        public int TransactionTypeId { get; set; }
        public decimal? AMSTransactionNetAmount { get; set; }
        public int AMSTransactionId { get; set; }
        public bool IsInsertMissingTxn { get; set; }
        public MessageFormat MessageFormat { get; set; }
        public DateTime? TxnOriginalDate { get; set; }
    }
}
