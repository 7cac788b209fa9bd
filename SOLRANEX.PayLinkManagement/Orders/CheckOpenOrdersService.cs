/*
 * Asks YallaBill's SearchPayLinkOrder, run anonymously, for the unpaid orders of the request's
 * merchant and terminal. It sets no page or page size, so the search's own defaults decide how
 * many rows come back.
 */
using System.Collections.Generic;
using Common.Constants;
using Common.Message.CubeMessages.PayLink;
using Framework.Core;
using YallaBillOrder = Common.Message.YallaBillMessages.InvoiceCloudMessages;

namespace SOLRANEX.PayLinkManagement
{
    public class CheckOpenOrdersService : CheckOpenOrdersService<CheckOpenOrdersReq, CheckOpenOrdersRes>
    {
    }

    /// <summary>
    /// Whether the merchant's terminal has pay-link orders not paid yet: the terminal's orders of that status
    /// (ExternalOrderOrderStatus.Unpaid) that YallaBill's SearchPayLinkOrder finds, the newest first
    /// </summary>
    public class CheckOpenOrdersService<T, R> : PayLinkOperationBase<T, R>
        where T : CheckOpenOrdersReq, new()
        where R : CheckOpenOrdersRes, new()
    {
        protected override void ExecuteInternal(T requestParameter, R responseParameter)
        {
            // Sorting by Id descending puts the newest orders first.
            var open = PayLinkAnswers.Succeeded(new SOLRANEX.YallaBillManagement.Invoice.SearchPayLinkOrder { AllowAnonymous = true }.ExecuteOperation(new YallaBillOrder.SearchPayLinkOrderReq
            {
                MerchantId = requestMerchant.MerchantId,
                TerminalId = requestTerminal.TerminalId,
                PaymentStatus = (int)ExternalOrderOrderStatus.Unpaid,
                SortCol = "Id",
                SortDir = "desc"
            }));
            // A missing list becomes an empty one, so callers never get null.
            responseParameter.Orders = open.PaymentOrderSearchList ?? new List<YallaBillOrder.PaymentOrderSearchModel>();
            // The count and the flag come from TotalCount, not from the length of the returned
            // list.
            responseParameter.OpenOrdersCount = open.TotalCount;
            // For example, a TotalCount of 0 gives false, and 3 gives true.
            responseParameter.HasOpenOrders = open.TotalCount > 0;
            responseParameter.Success = true;
        }
    }
}
