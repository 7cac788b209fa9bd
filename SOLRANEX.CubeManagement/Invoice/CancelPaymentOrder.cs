/*
 * Cancels one of the terminal's pay-link orders at the invoice cloud and echoes the cloud's reply.
 * The order is first looked up and checked to belong to the requesting merchant and terminal. Its
 * cloud id and key then go into the cancel request. The generic class holds the work; the closed
 * class binds it to the cube request and response types.
 */
using System.Collections.Generic;
using Common.Constants;
using Common.Message.CubeMessages.InvoiceCloudMessages;
using Common.Message.IntegrationMessages.Invoice;
using SOLRANEX.HostsCommunicatorEngine;

namespace SOLRANEX.CubeManagement.Invoice
{
    public class CancelPaymentOrder : CancelPaymentOrder<CancelPaymentOrderReq, CancelPaymentOrderRes>
    {
    }

    /// <summary>
    /// Cancels a pay-link order of the terminal at the invoice cloud, as YallaBill's CancelPaymentOrder does for a
    /// merchant's user (a paid order is not cancelled); answers the order as it now is
    /// </summary>
    public class CancelPaymentOrder<T, R> : CubeTerminalOperationBase<T, R>
        where T : CancelPaymentOrderReq, new()
        where R : CancelPaymentOrderRes, new()
    {
        protected override Dictionary<string, string> SecuredFields(T requestParameter)
        {
            return new Dictionary<string, string> { { MwServerConstants.OrderId, requestParameter.OrderId.ToString() } };
        }

        protected override void ExecuteTerminalOperation(T requestParameter, R responseParameter)
        {
            // If the order is unknown or belongs to another merchant or terminal, GetTerminalOrder
            // throws before anything is sent. The key comes from this lookup, not from the
            // request.
            var order = InvoiceCloudOrders.GetTerminalOrder(requestParameter.OrderId, RequestMerchant, RequestTerminal, RequestLanguage);
            var cancelled = InvoiceCloudCommunicator.Instance.SendRequest<GetLastOrderExRes>(new CancelPaymentOrderExReq
            {
                OrderId = order.Id,
                OrderKey = order.OrderKey
            }, InvoiceCloudCommunicatorServices.CancelPaymentOrder, RequestLanguage);
            // The `?.` forms give Answered false and a null message for a null reply. This keeps
            // this line itself from failing when the cloud does not answer.
            Answered(cancelled, cancelled?.Success == true, cancelled?.Message);

            responseParameter.OrderId = cancelled.OrderId;
            responseParameter.OrderStatusId = cancelled.OrderStatusId;
            responseParameter.OrderStatus = cancelled.OrderStatus;
            responseParameter.Message = cancelled.Message;
        }
    }
}
