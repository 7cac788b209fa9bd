/*
 * Forwards a contact-us message body by email to the YallaBill address held in configuration, and
 * reports Post or Failed from the send result.
 */
using Common.Constants;
using Common.Exceptions;
using Common.Message.YallaBillMessages;
using Framework.Core;
using Framework.Manager;
using System.Net.Mail;

namespace SOLRANEX.YallaBillManagement
{
    public class SendEmail : SendEmail<SendEmailReq, SendEmailRes>
    {
    }

    public class SendEmail<T, R> : YallaBillOperationBase<T, R>
       where T : SendEmailReq, new()
       where R : SendEmailRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            // Both the body and the configured recipient must be non-blank, and each missing value
            // throws its own error before any send is attempted.
            if (string.IsNullOrWhiteSpace(requestParameter.EmailBody))
            {
                throw new SOLRANEXSystemException(MwServerConstants.MessageBodyMissing);
            }

            var emailTo = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.YallaBillEmail);
            if (string.IsNullOrWhiteSpace(emailTo))
            {
                throw new SOLRANEXSystemException(MwServerConstants.EmailToMissing);
            }

            // The subject is fixed. The boolean from the inherited four-argument SendEmail helper
            // maps true to Post and false to Failed.
            var result = SendEmail(emailTo, "YallaBill - Contact Us", requestParameter.EmailBody, true);
            responseParameter.Success = result ? Framework.Definitions.SuccessEnum.Post : Framework.Definitions.SuccessEnum.Failed;
        }
    }
}
