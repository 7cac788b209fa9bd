using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    /// <summary>
    /// A host that serves a bank; the merchants' accounts at the bank name it
    /// </summary>
    public class BankHost
    {
        public int Id { get; set; }
        public long BankId { get; set; }
        public int HostRefId { get; set; }
    }
}
