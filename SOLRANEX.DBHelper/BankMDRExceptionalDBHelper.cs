using Common.Message.MerchantMessages;
using System;
using System.Collections.Generic;

namespace SOLRANEX.DBHelper
{
    public static class BankMDRExceptionalDBHelper
    {
        /// <summary>
        /// The exceptional rates of a bank's MDR template (kept as the MDR rows are, under the template's id)
        /// </summary>
        public static List<MerchantMDRExceptionalVM> GetMerchantMDRExceptionalByBankMDRTemplateId(long bankMDRTemplateId)
        {
            return MerchantMDRExceptionalDBHelper.GetAllMerchantMDRExceptionalByMerchantSettlementId(bankMDRTemplateId, null);
        }

    }
}
