/*
 * Returns the rules of a bank MDR template, after checking that the template exists for the given
 * bank.
 */
using Common.Constants;
using Common.Exceptions;
using Common.Message.BankMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;

namespace SOLRANEX.BankManagement
{
    public class FetchMDRTemplate : FetchMDRTemplate<FetchMDRTemplateReq, FetchMDRTemplateRes>
    {
    }

    /// <summary>
    /// The rules of a bank's MDR template
    /// </summary>
    public class FetchMDRTemplate<T, R> : TransformOperationBase<T, R>
        where T : FetchMDRTemplateReq, new()
        where R : FetchMDRTemplateRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            // The bank check guards the next lookup, which reads rules by template id alone. A
            // template id belonging to another bank gives InvalidRequest.
            if (BankMDRTemplateDBHelper.GetBankMDRTemplate(requestParameter.BankMDRTemplateId, requestParameter.BankId) == null)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidRequest);
            }
            responseParameter.MDRTemplate = MDRTemplateDBHelper.GetMDRTemplatesByBankMDRTemplateId(requestParameter.BankMDRTemplateId);
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}
