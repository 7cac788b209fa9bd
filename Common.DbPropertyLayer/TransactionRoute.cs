/*
 * Maps a bank's BIN string to a host reference id, with a host id that may be null.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class TransactionRoute
    {
        public long Id { get; set; }
        public long BankId { get; set; }
        public string Bin { get; set; }
        public int HostRefId { get; set; }
        public int? HostId { get; set; }
    }
}
