/*
 * Sets a terminal order's status at the invoice cloud. It first checks the order belongs to this
 * merchant and terminal, then sends the new status, then reads the order back. The response
 * carries the status as the cloud stored it, not as the request asked.
 */
using System.Collections.Generic;
using Common.Constants;
using Common.Message.CubeMessages.InvoiceCloudMessages;
using Common.Message.IntegrationMessages.Invoice;
using SOLRANEX.HostsCommunicatorEngine;

namespace SOLRANEX.CubeManagement.Invoice
{
    /// <summary>
    /// Reuses the cancel request and response types. Their Status field carries the status to set.
    /// </summary>
    public class ChangePaymentOrderStatus : ChangePaymentOrderStatus<CancelPaymentOrderReq, CancelPaymentOrderRes>
    {
    }

    /// <summary>
    /// Gives a pay-link order of the terminal the request's status (the invoice cloud's OrderStatusId) at the invoice
    /// cloud (CancelPaymentOrderEx, as the wallet's payment check does), and answers the order as it now is
    /// </summary>
    public class ChangePaymentOrderStatus<T, R> : CubeTerminalOperationBase<T, R>
        where T : CancelPaymentOrderReq, new()
        where R : CancelPaymentOrderRes, new()
    {
        protected override Dictionary<string, string> SecuredFields(T requestParameter)
        {
            return new Dictionary<string, string> { { MwServerConstants.OrderId, requestParameter.OrderId.ToString() } };
        }

        protected override void ExecuteTerminalOperation(T requestParameter, R responseParameter)
        {
            var order = InvoiceCloudOrders.GetTerminalOrder(requestParameter.OrderId, RequestMerchant, RequestTerminal, RequestLanguage);
            var changed = InvoiceCloudCommunicator.Instance.SendRequest<CancelPaymentOrderExRes>(new CancelPaymentOrderExReq
            {
                OrderId = order.Id,
                OrderKey = order.OrderKey,
                Status = (OrderPaymentStatus)requestParameter.Status
            }, InvoiceCloudCommunicatorServices.CancelPaymentOrderEx, RequestLanguage);
            Answered(changed, changed?.Success == true, changed?.Message);

            // The order is read again after the change, so OrderStatusId and OrderStatus show the
            // cloud's state. Only the message is taken from the change reply.
            order = InvoiceCloudOrders.GetTerminalOrder(order.Id, RequestMerchant, RequestTerminal, RequestLanguage);
            responseParameter.OrderId = order.Id;
            responseParameter.OrderStatusId = order.OrderStatusId;
            responseParameter.OrderStatus = order.OrderStatus;
            responseParameter.Message = changed.Message;
        }
    }
}
