using Common.Constants;
using Common.Exceptions;
using Common.Message.MoMoPayManagement;
using SOLRANEX.DBHelper;

namespace Framework.Core
{
    /// <summary>
    /// A MoMo Pay merchant (its MoMo Pay account's number) registers in the merchant app: MoMo Pay is asked to have it authorize the
    /// request (MoMoPayAuthorization); on MoMo Pay's callback GetMoMoPayMerchantInfo reads who it is, MoMoPayGetMerchantInfo answers
    /// it and MoMoPayRegisterAccount makes its account
    /// </summary>
    public class MoMoPayRegisterService : MerchantAppOperationBase<MoMoPayRegisterReq, MoMoPayRegisterRes>
    {
        /// <summary>
        /// Works without a terminal, since the merchant has no app account yet.
        /// </summary>
        protected override bool WithoutTerminal { get { return true; } }

        protected override void CheckRequiredFields(MoMoPayRegisterReq requestParameter)
        {
            Require(requestParameter.MobileNumber, MwServerConstants.MobileNumber);
        }

        protected override void ExecuteInternal(MoMoPayRegisterReq requestParameter, MoMoPayRegisterRes responseParameter)
        {
            // Only a number already tied to a merchant can register. Any other number throws
            // InvalidMomoPayData.
            var merchant = MerchantDBHelper.GetMerchantByMoMoPayMobileNumber(requestParameter.MobileNumber);
            if (merchant == null)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidMomoPayData);
            }
            // The reference returned identifies the merchant-info authorization that MoMo Pay's
            // callback answers.
            responseParameter.ReferenceId = MoMoPayAuthorization.Ask(merchant, requestParameter.MobileNumber, MOMOPayConstants.MOMOPayCallBackType.AuthorizeMerchantInfo,
                requestParameter.BaseURL, requestParameter.CallBackURL, requestParameter.FBToken).ToString();
            responseParameter.Success = true;
        }
    }
}
