using Common.Constants;
using Common.Exceptions;
using Common.Message.CubeMessages.PayLink;
using Framework.Core;

namespace SOLRANEX.PayLinkManagement
{
    /// <summary>
    /// A text from the merchant's app to a mobile, sent as the platform sends its SMS (the gateway of the merchant's bank)
    /// </summary>
    public class SendSmsService : MerchantAppOperationBase<SendSmsReq, SendSmsRes>
    {
        protected override void CheckRequiredFields(SendSmsReq requestParameter)
        {
            Require(requestParameter.MobileNumber, MwServerConstants.MobileNumber);
            Require(requestParameter.Message, "Message");
        }

        protected override void ExecuteInternal(SendSmsReq requestParameter, SendSmsRes responseParameter)
        {
            if (!SendSms(requestParameter.MobileNumber, requestParameter.Message, bankId))
            {
                throw new SOLRANEXBusinessException(UserModuleConstants.SentMessage);
            }
            responseParameter.Success = true;
        }
    }
}
