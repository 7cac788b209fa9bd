/*
 * Logs one email address for a transaction, with a non-nullable request time.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class SendEmailLogs
    {
        public long Id { get; set; }
        public string Email { get; set; }
        public DateTime RequestDateTime { get; set; }
        public long TxnId { get; set; }
    }
}
