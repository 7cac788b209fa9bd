/*
 * Asks the invoice cloud for the terminal's orders and returns the first one. An empty result is
 * reported as an invalid order.
 */
using System.Linq;
using Common.Constants;
using Common.Exceptions;
using Common.Message.CubeMessages.InvoiceCloudMessages;
using Common.Message.IntegrationMessages.Invoice;
using SOLRANEX.HostsCommunicatorEngine;

namespace SOLRANEX.CubeManagement.Invoice
{
    public class GetTerminalLastOrder : GetTerminalLastOrder<GetLastOrderReq, GetLastOrderRes>
    {
    }

    /// <summary>
    /// The terminal's last pay-link order: the first of its merchant's orders of the terminal that the invoice cloud
    /// searches, the newest first
    /// </summary>
    public class GetTerminalLastOrder<T, R> : CubeTerminalOperationBase<T, R>
        where T : GetLastOrderReq, new()
        where R : GetLastOrderRes, new()
    {
        protected override void ExecuteTerminalOperation(T requestParameter, R responseParameter)
        {
            // A page size of 1 sorted by Id descending returns only the order with the highest id.
            // With more than one order, that is the one answered.
            var found = InvoiceCloudCommunicator.Instance.SendRequest<OrdersSearchExRes>(new OrdersSearchExReq
            {
                MerchantId = RequestMerchant.MerchantId,
                TerminalId = RequestTerminal.TerminalId,
                PageSize = 1,
                CurrentPage = 1,
                SortCol = "Id",
                SortDir = "desc"
            }, InvoiceCloudCommunicatorServices.OrdersSearchEx, RequestLanguage);
            // A null OrdersList or an empty list both give null here. That becomes the same error
            // the order lookup uses for an invalid order id.
            var last = Answered(found, found?.Success == true, found?.Message).OrdersList?.FirstOrDefault();
            if (last == null)
                throw new SOLRANEXBusinessException(InvoiceCloudCommunicatorErrorsConstants.InvalidFetchOrderDetailsPoid);

            responseParameter.OrderId = last.Id;
            responseParameter.OrderKey = last.OrderKey;
            responseParameter.Amount = last.Amount;
            responseParameter.OrderStatusId = last.OrderStatusId;
            responseParameter.OrderStatus = last.OrderStatus;
            responseParameter.PayerName = last.PayerName;
            responseParameter.BillerRefNumber = last.BillerRefNumber;
        }
    }
}
