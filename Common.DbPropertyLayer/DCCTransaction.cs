/*
 * Holds the dynamic currency conversion details of a transaction, keyed by a long id.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class DCCTransaction
    {
        public long Id { get; set; }
        /// <summary>
        /// The rate and the foreign amount are strings, so any arithmetic on them needs parsing
        /// first.
        /// </summary>
        public string ExchangeRate { get; set; }
        public string ForeignAmount { get; set; }
        public string ForeignCurrency { get; set; }
    }
}
