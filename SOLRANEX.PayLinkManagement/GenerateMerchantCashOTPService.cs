using System.Collections.Generic;
using Common.Constants;
using Common.Message.CubeMessages.PayLink;

namespace SOLRANEX.PayLinkManagement
{
    /// <summary>
    /// Sends the merchant (its contact mobile) the OTP that confirms a cash payment of the amount that it took (PayByCash).
    /// The secure hash also covers the amount
    /// </summary>
    public class GenerateMerchantCashOTPService : PayLinkOTPOperationBase<GenerateMerchantCashOTPServiceReq, GenerateMerchantCashOTPServiceRes>
    {
        protected override Dictionary<string, string> GetSecureHashData(GenerateMerchantCashOTPServiceReq requestParameter)
        {
            return new Dictionary<string, string> { { MwServerConstants.AmountTrxn, requestParameter.AmountTrxn } };
        }

        protected override void ExecuteInternal(GenerateMerchantCashOTPServiceReq requestParameter, GenerateMerchantCashOTPServiceRes responseParameter)
        {
            long.TryParse(requestParameter.AmountTrxn, out long amount);
            responseParameter.ValidUntil = SendOTP(PayLinkOTPPurpose.MerchantCash, requestMerchant.ContactPersonPhone, amount);
            responseParameter.Mobile = Masked(requestMerchant.ContactPersonPhone);
            responseParameter.Success = true;
        }
    }
}
