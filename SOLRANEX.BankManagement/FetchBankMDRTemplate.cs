/*
 * Returns a bank MDR template with its rules and its exceptional rates, failing with
 * InvalidRequest when the template is not found for the given bank.
 */
using Common.Constants;
using Common.Exceptions;
using Common.Message.BankMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;

namespace SOLRANEX.BankManagement
{
    public class FetchBankMDRTemplate : FetchBankMDRTemplate<FetchBankMDRTemplateReq, FetchBankMDRTemplateRes>
    {
    }

    /// <summary>
    /// A bank's MDR template with its rules and their exceptional rates, as SaveBankMDRTemplate takes them
    /// </summary>
    public class FetchBankMDRTemplate<T, R> : TransformOperationBase<T, R>
        where T : FetchBankMDRTemplateReq, new()
        where R : FetchBankMDRTemplateRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            // The template is looked up by both its id and the bank id, so a template id belonging
            // to another bank is refused here.
            responseParameter.BankMDRTemplate = BankMDRTemplateDBHelper.GetBankMDRTemplate(requestParameter.BankMDRTemplateId, requestParameter.BankId);
            if (responseParameter.BankMDRTemplate == null)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidRequest);
            }
            // Rules are read by template id alone, relying on the bank check above, while
            // exceptional rates are read by both ids.
            responseParameter.MDRTemplate = MDRTemplateDBHelper.GetMDRTemplatesByBankMDRTemplateId(requestParameter.BankMDRTemplateId);
            responseParameter.BankMDRExceptional = BankMDRExceptionalDBHelper.GetBankMDRExceptionalByBankMDRTemplateId(requestParameter.BankMDRTemplateId, requestParameter.BankId);
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}
