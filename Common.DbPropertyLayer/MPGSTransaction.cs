/*
 * Links an MPGS transaction and order to the original transaction it belongs to, with its auth
 * code and an int transaction type.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class MPGSTransaction
    {
        public long Id { get; set; }
        public string AuthCode { get; set; }
        public long CubeOriginalTxnId { get; set; }
        public string MPGSTxnId { get; set; }
        public string OrderId { get; set; }
        public int TxnType { get; set; }
    }
}
