using System.Collections.Generic;
using Common.Constants;
using Common.Message.CubeMessages.PayLink;

namespace SOLRANEX.PayLinkManagement
{
    /// <summary>
    /// Sends the card holder (the mobile given) the OTP that confirms paying the amount with the card's points
    /// (CheckCardBalanceForPoint tells how much the points cover). The secure hash also covers the amount and the mobile
    /// </summary>
    public class GenerateOTPForPointService : PayLinkOTPOperationBase<GenerateOTPForPointReq, GenerateOTPForPointRes>
    {
        protected override Dictionary<string, string> GetSecureHashData(GenerateOTPForPointReq requestParameter)
        {
            return new Dictionary<string, string>
            {
                { MwServerConstants.AmountTrxn, requestParameter.AmountTrxn }, { MwServerConstants.MobileNumber, requestParameter.MobileNumber }
            };
        }

        protected override void ExecuteInternal(GenerateOTPForPointReq requestParameter, GenerateOTPForPointRes responseParameter)
        {
            long.TryParse(requestParameter.AmountTrxn, out long amount);
            responseParameter.ValidUntil = SendOTP(PayLinkOTPPurpose.Point, requestParameter.MobileNumber, amount);
            responseParameter.Mobile = Masked(requestParameter.MobileNumber);
            responseParameter.Success = true;
        }
    }
}
