using Common.Constants;
using Common.Exceptions;
using Common.Message.CubeMessages.PayLink;
using Framework.Core;

namespace SOLRANEX.PayLinkManagement
{
    /// <summary>
    /// A mail from the merchant's app, sent as the platform sends its mails (the mail server, or the bank's notification host)
    /// </summary>
    public class SendEmailService : MerchantAppOperationBase<SendEmailReq, SendEmailRes>
    {
        protected override void CheckRequiredFields(SendEmailReq requestParameter)
        {
            Require(requestParameter.Email, "Email");
            Require(requestParameter.Subject, "Subject");
        }

        protected override void ExecuteInternal(SendEmailReq requestParameter, SendEmailRes responseParameter)
        {
            if (!SendEmail(requestParameter.Email, requestParameter.Subject, requestParameter.Body, bankId))
            {
                throw new SOLRANEXBusinessException(UserModuleConstants.SentEmail);
            }
            responseParameter.Success = true;
        }
    }
}
