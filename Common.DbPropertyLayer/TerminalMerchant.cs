using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class TerminalMerchant
    {
        public long TerminalNodeId { get; set; }
        public long Id { get; set; }
        public long? MerchantBranchId { get; set; }
        public bool IsPayLink { get; set; }
        public bool IsPrimary { get; set; }
    }
}
