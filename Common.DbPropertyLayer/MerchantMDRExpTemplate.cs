using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class MerchantMDRExpTemplate
    {
        public int VersionStatus { get; set; }
        public long MerchantSettlementId { get; set; }
        public long Id { get; set; }
    }
}
