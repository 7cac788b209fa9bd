using System;
using Common.Constants;
using Common.Message.CubeMessages.InvoiceCloudMessages;
using Common.Message.IntegrationMessages.Invoice;
using SOLRANEX.HostsCommunicatorEngine;

namespace SOLRANEX.CubeManagement.Invoice
{
    /// <summary>
    /// The status of a pay-link order of the terminal, as the invoice cloud answers the inquiry that ExecuteTransaction
    /// makes before an order's sale (OrderStatusInqEx, signed with the invoice cloud's secret)
    /// </summary>
    public class OrderStatusInqService : CubeTerminalOperationBase<OrderStatusInqReq, OrderStatusInqRes>
    {
        protected override void ExecuteTerminalOperation(OrderStatusInqReq requestParameter, OrderStatusInqRes responseParameter)
        {
            var order = InvoiceCloudOrders.GetTerminalOrder(requestParameter.OrderId, RequestMerchant, RequestTerminal, RequestLanguage);
            var inquiry = new OrderStatusInqExReq { OrderId = order.Id, TxnDateTime = DateTime.Now.ToString("yyMMddHHmmss") };
            inquiry.hmac = InvoiceCloudCommunicator.Instance.GetOrderStatusHmac(inquiry);
            var status = InvoiceCloudCommunicator.Instance.SendRequest<OrderStatusInqExRes>(inquiry, InvoiceCloudCommunicatorServices.OrderStatusInqEx, RequestLanguage);
            Answered(status, status?.Success == true, status?.Message);

            responseParameter.OrderStatusCode = status.OrderStatusCode;
            responseParameter.OrderStatus = status.OrderStatus;
            responseParameter.OrderKey = status.OrderKey;
            responseParameter.OrderCurrency = status.OrderCurrency;
            responseParameter.MerchantReference = status.MerchantReference;
        }
    }
}
