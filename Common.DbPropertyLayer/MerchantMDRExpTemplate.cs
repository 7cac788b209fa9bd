using Common.Constants;
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class MerchantMDRExpTemplate
    {
        public int VersionStatus { get; set; }
        public long MerchantSettlementId { get; set; }
        public long Id { get; set; }
        public int ChanelId { get; set; }
        public string RuleOrder { get; set; }
        public int TerminalTypeId { get; set; }
    }
}
