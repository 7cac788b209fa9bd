using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class TerminalMerchantBatch
    {
        public long Id { get; set; }
        public long MerchantRefId { get; set; }
    }
}
