using Common.Exceptions;
using Common.Message.CubeMessages.PayLink;
using Framework.Core;
using YallaBillRegisterMerchantReq = Common.Message.YallaBillMessages.RegisterMerchantReq;

namespace SOLRANEX.PayLinkManagement
{
    /// <summary>
    /// The signed-in user registers a new merchant: YallaBill's RegisterMerchant stores the merchant's request, the user its maker,
    /// in the approval pipeline for a bank user to approve; NewMerchantInquiry tells where it stands
    /// </summary>
    public class RegisterMerchantService : MerchantAppOperationBase<RegisterMerchantReq, RegisterMerchantRes>
    {
        /// <summary>
        /// The signed-in user's name is recorded as the request's maker, so a user is required.
        /// </summary>
        protected override bool RequiresUser { get { return true; } }

        protected override void ExecuteInternal(RegisterMerchantReq requestParameter, RegisterMerchantRes responseParameter)
        {
            // The request fields are passed on as sent. No field is required here.
            var registered = new SOLRANEX.YallaBillManagement.RegisterMerchant().ExecuteOperation(new YallaBillRegisterMerchantReq
            {
                MakerUserName = RequestUser.UserName,
                MerchantName = requestParameter.MerchantName,
                FullName = requestParameter.FullName,
                CategoryCodeId = requestParameter.CategoryCodeId,
                StateId = requestParameter.StateId,
                Address1 = requestParameter.Address1,
                ContactPersonPhone = requestParameter.ContactPersonPhone,
                BankAccName = requestParameter.BankAccName,
                UserName = requestParameter.UserName,
                Email = requestParameter.Email
            });
            // This result's Success is a bool, and its message is thrown as it stands.
            if (!registered.Success)
            {
                throw new SOLRANEXBusinessException(registered.Message);
            }
            // The pipeline id names the pending request. The merchant exists only once a bank user
            // approves it.
            responseParameter.PipelineId = registered.PipelineId;
            responseParameter.Success = true;
        }
    }
}
