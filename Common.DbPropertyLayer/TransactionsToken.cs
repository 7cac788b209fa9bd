/*
 * Links a token string to an original transaction id, with a creation date.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class TransactionsToken
    {
        public long Id { get; set; }
        public DateTime CreateDate { get; set; }
        public long OriginalTrxnId { get; set; }
        public string Token { get; set; }
    }
}
