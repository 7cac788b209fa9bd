/*
 * Reports whether a merchant-info authorization has finished. It reads the saved callback row by
 * its Guid and, when the row succeeded with response text, returns the number and the matching
 * merchant.
 */
using System;
using Common.Constants;
using Common.Message.MoMoPayManagement;
using Newtonsoft.Json.Linq;
using SOLRANEX.DBHelper;

namespace Framework.Core
{
    /// <summary>
    /// Whether MoMo Pay authorized a registration (MoMoPayRegister): once its callback came, the number MoMo Pay names and its merchant
    /// </summary>
    public class MoMoPayGetMerchantInfoService : MerchantAppOperationBase<MoMoPayGetMerchantInfoReq, MoMoPayGetMerchantInfoRes>
    {
        protected override bool WithoutTerminal { get { return true; } }

        protected override void CheckRequiredFields(MoMoPayGetMerchantInfoReq requestParameter)
        {
            Require(requestParameter.ReferenceId, "ReferenceId");
        }

        protected override void ExecuteInternal(MoMoPayGetMerchantInfoReq requestParameter, MoMoPayGetMerchantInfoRes responseParameter)
        {
            Guid id;
            var request = Guid.TryParse(requestParameter.ReferenceId, out id) ? MomoPayCallBackRequestDBHelper.GetMomoPayCallBackRequest(id) : null;
            // An unparseable reference, a missing row and a row of another callback type all fail
            // the same way.
            if (request == null || request.CallBackType != (int)MOMOPayConstants.MOMOPayCallBackType.AuthorizeMerchantInfo)
            {
                throw new Common.Exceptions.SOLRANEXBusinessException(MwServerConstants.InvalidMomoPayData);
            }
            // GetMoMoPayMerchantInfo keeps MoMo Pay's user information with the status Success
            responseParameter.IsAuthorized = request.CallBackStatus == (int)MOMOPayConstants.MOMOPayCallBackStatus.Success && !string.IsNullOrWhiteSpace(request.ResponseStr);
            if (responseParameter.IsAuthorized)
            {
                var user = JObject.Parse(request.ResponseStr);
                // phone_number wins over sub; with neither key, MobileNumber is null.
                responseParameter.MobileNumber = (string)(user["phone_number"] ?? user["sub"]);
                // A null MerchantRefId looks up merchant 0, and a missing merchant leaves the id
                // and name null; the id is written with no decimal places.
                var merchant = MerchantDBHelper.GetMerchant(request.MerchantRefId.GetValueOrDefault());
                responseParameter.MerchantId = merchant?.MerchantId.ToString("0");
                responseParameter.MerchantName = merchant?.MerchantName;
            }
            // A row still waiting, or one that failed, returns Success with IsAuthorized false and
            // no number or merchant.
            responseParameter.Success = true;
        }
    }
}
