/*
 * Looks up bulk merchant details by a single detail id or by the bulk master id it belongs to.
 * ValidateRequest throws a business exception when both ids are zero. Execute then runs exactly
 * one of the two helper lookups.
 */
using Common.Constants;
using Common.Exceptions;
using Common.Message.MerchantMessages;
using Framework.Core;
using SOLRANEX.DBHelper;

namespace SOLRANEX.MerchantManagement
{
    public class FetchBulkMerchantDetails : FetchBulkMerchantDetails<FetchBulkMerchantDetailsReq, FetchBulkMerchantDetailsRes>
    {
    }

    public class FetchBulkMerchantDetails<T, R> : TransformOperationBase<T, R>
        where T : FetchBulkMerchantDetailsReq, new()
        where R : FetchBulkMerchantDetailsRes, new()
    {
        protected override void ValidateRequest(T requestParameter)
        {
            // Only the case where both are zero is rejected. A negative id passes here but matches
            // neither lookup in Execute, so BulkMerchantDetails stays unset while Success is still
            // assigned.
            if (requestParameter.Id == 0 && requestParameter.BulkMerchantMasterId == 0)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidRequest);
            }
        }

        protected override void Execute(T requestParameter, R responseParameter)
        {
            // Id takes priority. With Id 5 and BulkMerchantMasterId 9, only the lookup by Id 5
            // runs.
            if (requestParameter.Id > 0)
            {
                responseParameter.BulkMerchantDetails = BulkMerchantDetailsDBHelper.GetBulkMerchantDetails(id: requestParameter.Id);
            }
            else if (requestParameter.BulkMerchantMasterId > 0)
            {
                responseParameter.BulkMerchantDetails = BulkMerchantDetailsDBHelper.GetBulkMerchantDetails(bulkMerchantMasterId: requestParameter.BulkMerchantMasterId);
            }

            responseParameter.Success = Framework.Definitions.SuccessEnum.Success;
        }
    }
}
