/*
 * Returns the text of an e-mail template configuration parameter for a bank, refusing names that
 * are not e-mail templates.
 */
using Common.Constants;
using Common.Exceptions;
using Common.Message.BankMessages;
using Framework.Core;
using Framework.Definitions;
using Framework.Manager;

namespace SOLRANEX.BankManagement
{
    public class FetchEmailTemplate : FetchEmailTemplate<FetchEmailTemplateReq, FetchEmailTemplateRes>
    {
    }

    /// <summary>
    /// An e-mail template (a configuration parameter named ...EmailTemplate..., e.g. UserCreationBodyEmailTemplate): the bank's own, else the system's
    /// </summary>
    public class FetchEmailTemplate<T, R> : TransformOperationBase<T, R>
        where T : FetchEmailTemplateReq, new()
        where R : FetchEmailTemplateRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            // The name must contain "EmailTemplate", compared case-sensitively, so only those
            // parameters can be read through this call. A null, empty or blank name is refused as
            // well.
            if (string.IsNullOrWhiteSpace(requestParameter.TemplateName) || !requestParameter.TemplateName.Contains("EmailTemplate"))
            {
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidRequest);
            }
            // The parameter is read through SysConfigurationManager using the request's bank id.
            responseParameter.EmailTemplate = SysConfigurationManager.GetConfParameter(requestParameter.TemplateName, requestParameter.BankId);
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}
