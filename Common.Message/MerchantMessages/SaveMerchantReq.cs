using Common.DbPropertyLayer;
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.MerchantMessages
{
    public class SaveMerchantReq : TransformRequestBase
    {
        public string LogoPath { get; set; }
        public Merchant Merchant { get; set; }
        public List<MerchantDocument> MerchantDocuments { get; set; }
        public List<CyberSourceAccountVM> MerchantCyberSourceAccount { get; set; }
        public List<MerchantMDRExpTemplate> MerchantMDRExpTemplate { get; set; }
        public List<MiGSAccountVM> MerchantMiGSAccount { get; set; }
        public int MerchantNotificationMethod { get; set; }
        public MerchantSettlement MerchantSettlementData { get; set; }
        public string MerchantUserEmail { get; set; }
        public string MerchantUserFullName { get; set; }
        public string MerchantUserName { get; set; }
    }
}
