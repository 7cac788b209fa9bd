/*
 * Returns every merchant request from the database through
 * MerchantRequestsDBHelper.GetAllMerchantRequests and marks the response successful. None of the
 * request's fields filter the result, and the non-generic class fixes the request and response
 * types.
 */
using Common.Message.SupportTicketMessages;
using Framework.Core;
using SOLRANEX.DBHelper;
using Framework.Definitions.Transform;

namespace SOLRANEX.SupportTicketManagement
{
   public class FetchAllSupportTicket : FetchAllSupportTicket<FetchAllSupportTicketReq, FetchAllSupportTicketRes>
    {
    }
   public  class FetchAllSupportTicket<T,R>: TransformOperationBase<T, R>
        where T : FetchAllSupportTicketReq,new()
        where R : FetchAllSupportTicketRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            responseParameter.MerchantRequestList = MerchantRequestsDBHelper.GetAllMerchantRequests();

            responseParameter.Success = Framework.Definitions.SuccessEnum.Yes;
        }
    }
}
