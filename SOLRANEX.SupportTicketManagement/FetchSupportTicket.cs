/*
 * Loads one merchant request by the id in the request, together with its messages, and marks the
 * response successful. The messages are fetched as a search that starts at row 0.
 */
using Common.Message.SupportTicketMessages;
using Framework.Core;
using SOLRANEX.DBHelper;
using Framework.Definitions.Transform;

namespace SOLRANEX.SupportTicketManagement
{
    public class FetchSupportTicket : FetchSupportTicket<FetchSupportTicketReq, FetchSupportTicketRes>
    {
    }
    public class FetchSupportTicket<T, R> : TransformOperationBase<T, R>
         where T : FetchSupportTicketReq, new()
         where R : FetchSupportTicketRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            responseParameter.MerchantRequest = MerchantRequestsDBHelper.GetMerchantRequest(requestParameter.MerchantRequestId);
            SearchSupportTicketMessageReq req = new SearchSupportTicketMessageReq();
            // A page size of 10000 starting at offset 0 makes the message search return the
            // ticket's messages in one page, up to that many.
            req.DisplayLength = 10000;
            req.DisplayStart = 0;
            req.RequestId = requestParameter.MerchantRequestId;
            responseParameter.MerchantRequestMessages = MerchantRequestMessageDBHelper.SearchMerchantRequest(req);
            responseParameter.Success = Framework.Definitions.SuccessEnum.Yes;
        }
    }
}
