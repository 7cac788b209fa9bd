using Common.Constants;
using Common.Exceptions;
using Common.Message.CubeMessages.PayLink;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.CubeManagement.Invoice;

namespace SOLRANEX.PayLinkManagement
{
    public class PayOnDeliveryService : PayOnDeliveryService<PayOnDeliveryRequest, PayOnDeliveryResponse>
    {
    }

    /// <summary>
    /// A pay-link order of the merchant's terminal paid at its delivery: the terminal must take payments on delivery
    /// (IsPayOnDelivery) and the order be open; the invoice cloud is told of the payment (its reference) by the order
    /// confirmation that the wallet and terminal payments run (ConfirmPaymentOrderService), and the order is read again
    /// </summary>
    public class PayOnDeliveryService<T, R> : PayLinkOperationBase<T, R>
        where T : PayOnDeliveryRequest, new()
        where R : PayOnDeliveryResponse, new()
    {
        protected override void CheckRequiredFields(T requestParameter)
        {
            if (string.IsNullOrWhiteSpace(requestParameter.PaymentRefNumber))
            {
                errors.Add(nameof(requestParameter.PaymentRefNumber));
            }
        }

        protected override void ExecuteInternal(T requestParameter, R responseParameter)
        {
            if (!requestTerminal.IsPayOnDelivery)
            {
                throw new SOLRANEXBusinessException(PayLinkOrderConstants.TerminalNotPayOnDelivery);
            }
            var order = InvoiceCloudOrders.GetTerminalOrder(requestParameter.OrderId, requestMerchant, requestTerminal, RequestLanguage);
            if (order.OrderStatusId != (int)ExternalOrderOrderStatus.Unpaid)
            {
                throw new SOLRANEXBusinessException(string.Format(MwServerConstants.InvalidOrder, order.OrderStatus));
            }

            var confirmed = new ConfirmPaymentOrderService().ExecuteOperation(new ConfirmPaymentOrderReq
            {
                OrderId = order.Id.ToString(),
                BraroNiaTxnSource = "PayOnDelivery",
                PaymentRefNumber = requestParameter.PaymentRefNumber,
                MerchantId = requestParameter.MerchantId,
                TerminalId = requestParameter.TerminalId,
                DateTimeLocalTrxn = requestParameter.DateTimeLocalTrxn
            });
            order = InvoiceCloudOrders.GetTerminalOrder(order.Id, requestMerchant, requestTerminal, RequestLanguage);
            if (confirmed.Success != SuccessEnum.Success || !order.IsPaid)
            {
                throw new SOLRANEXBusinessException(InvoiceCloudCommunicatorErrorsConstants.InvalidConfirmPaymentOrderId);
            }
            responseParameter.OrderId = order.Id;
            responseParameter.OrderStatusId = order.OrderStatusId;
            responseParameter.OrderStatus = order.OrderStatus;
            responseParameter.Success = true;
        }
    }
}
