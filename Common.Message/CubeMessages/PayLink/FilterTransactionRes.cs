/*
 * A page of SearchTransactionResult rows, with a count and a total amount.
 */
using System;
using System.Collections.Generic;
using Common.DbPropertyLayer;

namespace Common.Message.CubeMessages.PayLink
{
    public class FilterTransactionRes : PayLinkResponseBase
    {
        public List<SearchTransactionResult> Transactions { get; set; }
        public int TotalCount { get; set; }
        /// <summary>
        /// The total is a decimal amount, not an int of smallest units.
        /// </summary>
        public decimal TotalAmount { get; set; }
    }
}
