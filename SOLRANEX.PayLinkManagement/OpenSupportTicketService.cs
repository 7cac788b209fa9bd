using System;
using System.Linq;
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.CubeMessages.PayLink;
using Common.Message.SupportTicketMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.SupportTicketManagement;

namespace SOLRANEX.PayLinkManagement
{
    /// <summary>
    /// The signed-in user opens a support ticket about one of the merchant's terminals (the request's where it names none), as
    /// SaveSupportTicket saves one: the terminal must be one of the merchant's, as the user's lookups list them
    /// </summary>
    public class OpenSupportTicketService : MerchantAppOperationBase<OpenSupportTicketReq, OpenSupportTicketRes>
    {
        protected override bool RequiresUser { get { return true; } }

        protected override void CheckRequiredFields(OpenSupportTicketReq requestParameter)
        {
            Require(requestParameter.RequestDetails, "RequestDetails");
        }

        protected override void ExecuteInternal(OpenSupportTicketReq requestParameter, OpenSupportTicketRes responseParameter)
        {
            if (requestParameter.TerminalNodeId.HasValue && SOLRANEX.DBHelper.TerminalMerchantDBHelper.GetTerminalMerchantByNodeId(requestParameter.TerminalNodeId.Value, requestMerchant.MerchantRefId) == null)
            {
                throw new SOLRANEXBusinessException("This terminal is not related to this merchant");
            }
            var saved = new SaveSupportTicket { AllowAnonymous = true }.ExecuteOperation(new SaveSupportTicketReq
            {
                CurrentUserId = RequestUser.UserId,
                MerchantRequest = new MerchantRequest
                {
                    MerchantRefId = requestMerchant.MerchantRefId,
                    MerchantBranchId = RequestUser.MerchantBranchId,
                    TerminalNodeId = requestParameter.TerminalNodeId ?? requestTerminal.NodeId,
                    RequestTypeId = requestParameter.RequestTypeId,
                    SeverityTypeId = requestParameter.SeverityTypeId,
                    RequestDetails = requestParameter.RequestDetails,
                    RequestDateTime = DateTime.Now,
                    IsHandled = false,
                    CreatorId = RequestUser.UserId
                }
            });
            if (saved.Success != SuccessEnum.Success)
            {
                throw new SOLRANEXBusinessException(saved.Errors?.FirstOrDefault() ?? MwServerConstants.InvalidRequest);
            }
            responseParameter.TicketId = saved.MerchantRequestId;
            responseParameter.Success = true;
        }
    }
}
