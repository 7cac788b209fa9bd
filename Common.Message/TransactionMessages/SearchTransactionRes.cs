/*
 * Returns SearchTransactionResult rows with a BankName, a TotalAmount, a TotalCount and a
 * TransactionTypes list. The totals are plain properties and are not computed from the rows.
 */
using Common.DbPropertyLayer;
using System;
using System.Collections.Generic;
using Framework.Definitions.Transform;

namespace Common.Message.TransactionMessages
{
    public class SearchTransactionRes : TransformResponseBase
    {
        public string BankName { get; set; }
        public decimal TotalAmount { get; set; }
        public int TotalCount { get; set; }
        public List<SearchTransactionResult> TransactionlList { get; set; }
        public List<TransactionTypes> TransactionTypes { get; set; }
    }
}
