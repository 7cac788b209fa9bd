/*
 * Links a terminal node to a merchant and, optionally, a branch, with a flag marking the primary
 * link.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class TerminalMerchant
    {
        public long NodeId { get; set; }
        public long Id { get; set; }
        public long? MerchantBranchId { get; set; }
        public bool IsPrimary { get; set; }
        public int MerchantRefId { get; set; }
    }
}
