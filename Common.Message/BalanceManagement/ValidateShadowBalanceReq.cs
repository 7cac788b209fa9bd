/*
 * Input for a shadow balance check of one transaction: the Transaction and its id, merchant,
 * terminal, type and currency, plus its amounts. TxnAmount, FeeAmount and TipAmount are text while
 * the other amounts are decimal, and the nullable ones can stay unset. IsShadowUpdated and
 * IsSetNetAmount are plain flags that default to false.
 */
using Framework.Definitions;
using Common.DbPropertyLayer;
using System;
using System.Collections.Generic;

namespace Common.Message.BalanceManagement
{
    public class ValidateShadowBalanceReq : RequestBase
    {
        public int? CurrencyId { get; set; }
        public Merchant CurrentMerchant { get; set; }
        public string FeeAmount { get; set; }
        public bool IsSetNetAmount { get; set; }
        public bool IsShadowUpdated { get; set; }
        public decimal? MDRValue { get; set; }
        public string MessageTypeID { get; set; }
        public decimal MomoPayCommissionAmount { get; set; }
        public decimal MomoPayOrderTotalDeliveryAmount { get; set; }
        public decimal? NetAmount { get; set; }
        public decimal? OriginalTxnAmount { get; set; }
        public string TerminalId { get; set; }
        public string TipAmount { get; set; }
        public Transaction Transaction { get; set; }
        public long TrxnId { get; set; }
        public string TxnAmount { get; set; }
        public int? TxnTypeId { get; set; }
    }
}
