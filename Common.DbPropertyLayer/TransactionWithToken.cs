/*
 * Holds a transaction's core values with its token string: amount, currency, date, codes,
 * references, and method and type ids.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class TransactionWithToken
    {
        /// <summary>
        /// Amount, CurrencyId, Date and ResponseCode are nullable, while the two int ids read 0
        /// when unset.
        /// </summary>
        public decimal? Amount { get; set; }
        public string AuthCode { get; set; }
        public short? CurrencyId { get; set; }
        public DateTime? Date { get; set; }
        public string ExternalReceiptNo { get; set; }
        public string PosConditionCode { get; set; }
        public int? ResponseCode { get; set; }
        public string STAN { get; set; }
        public string Token { get; set; }
        public int TransactionMethodId { get; set; }
        public int TxnTypeId { get; set; }
    }
}
