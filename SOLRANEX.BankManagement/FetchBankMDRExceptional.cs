/*
 * Returns the exceptional MDR rates of a bank MDR template, looked up by template id together with
 * bank id.
 */
using Common.Message.BankMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;

namespace SOLRANEX.BankManagement
{
    public class FetchBankMDRExceptional : FetchBankMDRExceptional<FetchBankMDRExceptionalReq, FetchBankMDRExceptionalRes>
    {
    }

    /// <summary>
    /// The exceptional rates (not deleted) of a bank's MDR template, each with its rule (MDRTemplateId)
    /// </summary>
    public class FetchBankMDRExceptional<T, R> : TransformOperationBase<T, R>
        where T : FetchBankMDRExceptionalReq, new()
        where R : FetchBankMDRExceptionalRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            // No existence check is made, so an unknown template, or a template of another bank,
            // yields whatever the helper returns for that pair rather than an error.
            responseParameter.BankMDRExceptional = BankMDRExceptionalDBHelper.GetBankMDRExceptionalByBankMDRTemplateId(requestParameter.BankMDRTemplateId, requestParameter.BankId);
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}
