using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class Terminal
    {
        public long NodeId { get; set; }
        public int? MerchantRefId { get; set; }
        public decimal TerminalId { get; set; }
        public string Name { get; set; }
        public long? TerminalTypeId { get; set; }
        public bool IsMVisa { get; set; }
        public bool IsTahweel { get; set; }
        public int Status { get; set; }
    }
}
