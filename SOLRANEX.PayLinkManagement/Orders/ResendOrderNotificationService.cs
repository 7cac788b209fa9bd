using Common.Message.CubeMessages.PayLink;
using Framework.Core;
using SOLRANEX.CubeManagement.Invoice;
using MerchantOrder = Common.Message.MerchantMessages.InvoiceCloudMessages;

namespace SOLRANEX.PayLinkManagement
{
    public class ResendOrderNotificationService : ResendOrderNotificationService<ResendOrderNotificationRequest, ResendOrderNotificationResponse>
    {
    }

    /// <summary>
    /// Sends a pay-link order of the merchant's terminal (Invalid payment order id where the invoice cloud has none of the
    /// terminal) to its payer again: the merchant's ResendOrderNotification (the invoice cloud's ResendNotification, with
    /// the terminal's digital QR channels), by the notification given, else the order's
    /// </summary>
    public class ResendOrderNotificationService<T, R> : PayLinkOperationBase<T, R>
        where T : ResendOrderNotificationRequest, new()
        where R : ResendOrderNotificationResponse, new()
    {
        protected override void ExecuteInternal(T requestParameter, R responseParameter)
        {
            var order = InvoiceCloudOrders.GetTerminalOrder(requestParameter.OrderId, requestMerchant, requestTerminal, RequestLanguage);
            PayLinkAnswers.Succeeded(new SOLRANEX.MerchantManagement.Invoice.ResendOrderNotification { AllowAnonymous = true }.ExecuteOperation(new MerchantOrder.ResendOrderNotificationReq
            {
                MerchantId = requestMerchant.MerchantId,
                TerminalId = requestTerminal.TerminalId,
                OrderKey = order.OrderKey,
                NotificationId = string.IsNullOrWhiteSpace(requestParameter.NotificationId) ? order.NotificationMethod.ToString() : requestParameter.NotificationId,
                NotificationValue = string.IsNullOrWhiteSpace(requestParameter.NotificationValue) ? order.NotificationValue : requestParameter.NotificationValue,
                Message = requestParameter.Message
            }));
            responseParameter.Success = true;
        }
    }
}
