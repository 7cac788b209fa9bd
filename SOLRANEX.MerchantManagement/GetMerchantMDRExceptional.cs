/*
 * Returns the MDR exception templates for a merchant's settlement, filtered by terminal type. The
 * settlement ID is taken directly from the request when positive. Otherwise it comes from the
 * merchant record found by MerchantId. Without a usable settlement ID the response is an empty
 * list, still marked successful.
 */
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.MerchantMessages;
using Framework.Core;
using SOLRANEX.DBHelper;
using System.Collections.Generic;

namespace SOLRANEX.MerchantManagement
{
    public class GetMerchantMDRExceptional : GetMerchantMDRExceptional<GetMerchantMDRExceptionalReq, GetMerchantMDRExceptionalRes>
    {
    }

    public class GetMerchantMDRExceptional<T, R> : TransformOperationBase<T, R>
        where T : GetMerchantMDRExceptionalReq, new() where R : GetMerchantMDRExceptionalRes, new()
    {
        /// <summary>
        /// The request is rejected only when neither MerchantId nor MerchantSettlementId is
        /// positive. One positive value is enough.
        /// </summary>
        protected override void ValidateRequest(T requestParameter)
        {
            if(requestParameter.MerchantId <= 0 && requestParameter.MerchantSettlementId <= 0)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidRequest);
            }
        }
        protected override void Execute(T requestParameter, R responseParameter)
        {
            int merchantSettlementId = 0;

            // An explicit settlement ID takes precedence, and MerchantId is then not used.
            if(requestParameter.MerchantSettlementId > 0)
            {
                merchantSettlementId = requestParameter.MerchantSettlementId;
            }
            else
            {
                // An unknown merchant, or one whose SettlementId is null, leaves
                // merchantSettlementId at 0.
                Merchant merchant = MerchantDBHelper.GetMerchantByMerchantId(requestParameter.MerchantId, false);
                if (merchant != null)
                {
                    merchantSettlementId = merchant.SettlementId.GetValueOrDefault();
                }
            }

            responseParameter.Success = Framework.Definitions.SuccessEnum.Successful;
            // The empty list is the result whenever no positive settlement ID was resolved.
            responseParameter.MerchantMDRExpTemplateList = new List<MerchantMDRExpTemplate>();

            if (merchantSettlementId > 0)
            {
                responseParameter.MerchantMDRExpTemplateList = MerchantMDRExpTemplateDBHelper.GetMerchantMDRExpTemplateByMerchantSettlementId(merchantSettlementId, requestParameter.TerminalTypeId);
            }
        }
    }
}
