/*
 * Request that carries what a refund check needs: the refund Amount; the original transaction's
 * id, type, date and amount; the amount already refunded and the IsRefunded flag; and the
 * merchant, bank, host and language.
 */
using Common.Constants;
using Common.DbPropertyLayer;
using Framework.Definitions;
using System;
using System.Collections.Generic;

namespace Common.Message.Framework.core
{
    public class CheckTransactionForRefundReq : RequestBase
    {
        public decimal Amount { get; set; }
        public long? BankId { get; set; }
        public int? HostRefId { get; set; }
        public bool IsRefunded { get; set; }
        public CUBELang Lang { get; set; }
        public Merchant Merchant { get; set; }
        public decimal TotalAmountRefunded { get; set; }
        public decimal TransactionAmount { get; set; }
        public long TransactionId { get; set; }
        public DateTime? TxnDate { get; set; }
        public int TxnTypeId { get; set; }
    }
}
