/*
 * Saves a fees record sent in the request. ValidateRequest rejects a request with no fees, or with
 * an Id of zero or less, by throwing a business exception with InvalidFeesId. Execute passes the
 * fees to FeesDBHelper.SaveFees and returns the id it reports.
 */
using Common.Constants;
using Common.Exceptions;
using Common.Message.TransactionMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;
using SOLRANEX.Utilities;

namespace SOLRANEX.TransactionManagement
{
    public class UpdateFees : UpdateFees<UpdateFeesReq, UpdateFeesRes>
    {

    }
    public class UpdateFees<T, R> : TransformOperationBase<T, R>
 where T : UpdateFeesReq, new()
 where R : UpdateFeesRes, new()
    {
        protected override void ValidateRequest(T requestParameter)
        {
            if (requestParameter.Fees == null || requestParameter.Fees.Id <= 0)
            {
                throw new SOLRANEXBusinessException(BusinessExceptionConstants.InvalidFeesId);
            }
        }



        protected override void Execute(T requestParameter, R responseParameter)
        {
            // FeesId is whatever SaveFees returns; the request's Fees.Id is not copied across
            // directly.
            responseParameter.FeesId = FeesDBHelper.SaveFees(requestParameter.Fees);
        }

    }

}
