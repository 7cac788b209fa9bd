/*
 * Sends an order confirmation to the invoice cloud through InvoiceCloudCommunicator, carrying the
 * order id, transaction source and payment reference. The cloud's answer is mapped to success or
 * failure.
 */
using Common.Constants;
using Common.Message.CubeMessages.PayLink;
using Common.Message.IntegrationMessages.Invoice;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.HostsCommunicatorEngine;

namespace SOLRANEX.PayLinkManagement
{
    /// <summary>
    /// Confirms to the invoice cloud that a pay-link order was paid by the payment of the request's reference
    /// </summary>
    public class ConfirmPaymentOrderService : CubeOperationBase<ConfirmPaymentOrderReq, ConfirmPaymentOrderRes>
    {
        protected override void Execute(ConfirmPaymentOrderReq requestParameter, ConfirmPaymentOrderRes responseParameter)
        {
            // The external call is made in the request's language, which is passed with the
            // service name.
            var confirmation = InvoiceCloudCommunicator.Instance.SendRequest<ConfirmPaymentOrderExternalRes>(new ConfirmPaymentOrderExternalReq
            {
                OrderId = requestParameter.OrderId,
                BraroNiaTxnSource = requestParameter.BraroNiaTxnSource,
                PaymentRefNumber = requestParameter.PaymentRefNumber
            }, InvoiceCloudCommunicatorServices.ConfirmPaymentOrderEx, RequestLanguage);
            // A null reply and a reply whose Success is false both give Failure; no exception is
            // raised here.
            responseParameter.Success = confirmation != null && confirmation.Success ? SuccessEnum.Success : SuccessEnum.Failure;
        }
    }
}
