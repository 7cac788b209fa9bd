/*
 * Loads MDR template rows and exceptional MDR rows from one of two sources: a merchant settlement,
 * filtered by terminal type, or a bank MDR template. The response always receives lists rather
 * than nulls, so callers never need a null check.
 */
using Framework.Core;
using Common.Message.MerchantMessages;
using SOLRANEX.DBHelper;

namespace SOLRANEX.MerchantManagement
{
    public class FetchMerchantMDRTemplate : FetchMerchantMDRTemplate<FetchMerchantMDRTemplateReq, FetchMerchantMDRTemplateRes>
    {}

    public class FetchMerchantMDRTemplate<T, R> : TransformOperationBase<T, R>
        where T : FetchMerchantMDRTemplateReq, new()
        where R : FetchMerchantMDRTemplateRes, new()
    {
        #region Methods        
        protected override void Execute(T requestParameter, R responseParameter)
        {
            // This path runs only when a positive settlement id is given and BankMDRTemplateId is
            // exactly zero. That makes it exclusive with the bank template block below. The null
            // check is also what makes the casts on this line valid.
            if(requestParameter.MerchantSettlementId != null && requestParameter.MerchantSettlementId > 0 && requestParameter.BankMDRTemplateId == 0)
            {
                responseParameter.MerchantMDRExpTemplate = MerchantMDRExpTemplateDBHelper.GetMerchantMDRExpTemplateByMerchantSettlementId((int)requestParameter.MerchantSettlementId, requestParameter.TerminalTypeId);
                responseParameter.MerchantMDRExceptional = MerchantMDRExceptionalDBHelper.GetAllMerchantMDRExceptionalByMerchantSettlementId((long)requestParameter.MerchantSettlementId, requestParameter.TerminalTypeId);
            }
            // A positive bank template id always wins, because the settlement block demands a zero
            // template id. A negative template id with a valid settlement id skips both blocks.
            if (requestParameter.BankMDRTemplateId > 0)
            {
                responseParameter.MerchantMDRExpTemplate = MDRTemplateDBHelper.GetMerchantMDRTemplateByBankMDRTemplateId((long)requestParameter.BankMDRTemplateId);
                responseParameter.MerchantMDRExceptional = BankMDRExceptionalDBHelper.GetMerchantMDRExceptionalByBankMDRTemplateId((long)requestParameter.BankMDRTemplateId);
            }

            // Null results, or blocks that were skipped (for example settlement id null and
            // template id 0), become empty lists here, so the response never carries null
            // collections.
            responseParameter.MerchantMDRExpTemplate = (responseParameter.MerchantMDRExpTemplate == null) ? (new System.Collections.Generic.List<Common.DbPropertyLayer.MerchantMDRExpTemplate>()) : responseParameter.MerchantMDRExpTemplate;
            responseParameter.MerchantMDRExceptional = (responseParameter.MerchantMDRExceptional == null) ? (new System.Collections.Generic.List<MerchantMDRExceptionalVM>()) : responseParameter.MerchantMDRExceptional;

            responseParameter.Success = Framework.Definitions.SuccessEnum.Success;
        }
        #endregion
    }
}
