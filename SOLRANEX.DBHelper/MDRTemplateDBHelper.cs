using Common.DbPropertyLayer;
using System;
using System.Collections.Generic;

namespace SOLRANEX.DBHelper
{
    public static class MDRTemplateDBHelper
    {
        /// <summary>
        /// A bank's MDR template: the discount-rate rows kept under the template's id as their settlement
        /// </summary>
        public static List<MerchantMDRExpTemplate> GetMerchantMDRTemplateByBankMDRTemplateId(long bankMDRTemplateId)
        {
            return DataAccess.Query<MerchantMDRExpTemplate>("SELECT * FROM \"MerchantMDRExpTemplate\" WHERE \"MerchantSettlementId\" = @bankMDRTemplateId ORDER BY \"Id\"", new { bankMDRTemplateId });
        }
        public static List<MerchantMDRExpTemplate> GetMDRTemplateSelectByBankMDRTemplateId(int bankMDRTemplateId, long bankId)
        {
            return GetMerchantMDRTemplateByBankMDRTemplateId(bankMDRTemplateId);
        }

    }
}
