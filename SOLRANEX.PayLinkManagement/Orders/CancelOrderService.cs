using Common.Message.CubeMessages.PayLink;
using Framework.Core;
using SOLRANEX.CubeManagement.Invoice;
using YallaBillOrder = Common.Message.YallaBillMessages.InvoiceCloudMessages;

namespace SOLRANEX.PayLinkManagement
{
    public class CancelOrderService : CancelOrderService<CancelOrderReq, CancelOrderRes>
    {
    }

    /// <summary>
    /// Cancels a pay-link order of the merchant's terminal (Invalid payment order id where the invoice cloud has none of
    /// the terminal): YallaBill's CancelPaymentOrder (a paid order is not cancelled); answers the order as it now is
    /// </summary>
    public class CancelOrderService<T, R> : PayLinkOperationBase<T, R>
        where T : CancelOrderReq, new()
        where R : CancelOrderRes, new()
    {
        protected override void ExecuteInternal(T requestParameter, R responseParameter)
        {
            var order = InvoiceCloudOrders.GetTerminalOrder(requestParameter.OrderId, requestMerchant, requestTerminal, RequestLanguage);
            var cancelled = PayLinkAnswers.Succeeded(new SOLRANEX.YallaBillManagement.Invoice.CancelPaymentOrder { AllowAnonymous = true }.ExecuteOperation(new YallaBillOrder.CancelPaymentOrderReq
            {
                OrderId = order.Id,
                OrderKey = order.OrderKey
            }));

            order = InvoiceCloudOrders.GetTerminalOrder(order.Id, requestMerchant, requestTerminal, RequestLanguage);
            responseParameter.OrderId = order.Id;
            responseParameter.OrderStatusId = order.OrderStatusId;
            responseParameter.OrderStatus = order.OrderStatus;
            responseParameter.Message = cancelled.Message;
            responseParameter.Success = true;
        }
    }
}
