using System;
using Common.Constants;
using Common.Message.CubeMessages.PayLink;
using Common.Message.IntegrationMessages.Invoice;
using Framework.Core;
using SOLRANEX.CubeManagement.Invoice;
using SOLRANEX.HostsCommunicatorEngine;

namespace SOLRANEX.PayLinkManagement
{
    public class GetOrderStatusService : GetOrderStatusService<GetOrderStatusReq, GetOrderStatusRes>
    {
    }

    /// <summary>
    /// The status of a pay-link order of the merchant's terminal (Invalid payment order id where the invoice cloud has
    /// none of the terminal), as the invoice cloud answers the inquiry that a terminal's OrderStatusInq makes
    /// (OrderStatusInqEx, signed with the invoice cloud's secret)
    /// </summary>
    public class GetOrderStatusService<T, R> : PayLinkOperationBase<T, R>
        where T : GetOrderStatusReq, new()
        where R : GetOrderStatusRes, new()
    {
        protected override void ExecuteInternal(T requestParameter, R responseParameter)
        {
            var order = InvoiceCloudOrders.GetTerminalOrder(requestParameter.OrderId, requestMerchant, requestTerminal, RequestLanguage);
            var inquiry = new OrderStatusInqExReq { OrderId = order.Id, TxnDateTime = DateTime.Now.ToString("yyMMddHHmmss") };
            inquiry.hmac = InvoiceCloudCommunicator.Instance.GetOrderStatusHmac(inquiry);
            var status = InvoiceCloudCommunicator.Instance.SendRequest<OrderStatusInqExRes>(inquiry, InvoiceCloudCommunicatorServices.OrderStatusInqEx, RequestLanguage);
            PayLinkAnswers.Answered(status, status?.Success == true, status?.Message);

            responseParameter.OrderId = order.Id;
            responseParameter.OrderStatusCode = status.OrderStatusCode;
            responseParameter.OrderStatus = status.OrderStatus;
            responseParameter.OrderKey = status.OrderKey;
            responseParameter.OrderCurrency = status.OrderCurrency;
            responseParameter.MerchantReference = status.MerchantReference;
            responseParameter.Success = true;
        }
    }
}
