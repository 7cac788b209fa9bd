/*
 * Forwards a cancel-payment-order request to the invoice cloud service. Execute copies the order
 * id, order key and requested status into an external request and sends it with the caller's
 * language. A reply marked unsuccessful becomes a business exception carrying the service's
 * message. Otherwise the response is marked successful and the service's message is passed
 * through.
 */
using Common.Constants;
using Common.Exceptions;
using Common.Message.IntegrationMessages.Invoice;
using Common.Message.YallaBillMessages.InvoiceCloudMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;
using SOLRANEX.HostsCommunicatorEngine;
using Framework.Manager;
using SOLRANEX.Utilities;
using System.Web;
using Common.DbPropertyLayer;
using Newtonsoft.Json;

namespace SOLRANEX.YallaBillManagement.Invoice
{
    public class CancelPaymentOrder<T, R> : YallaBillOperationBase<T, R>
    where T : CancelPaymentOrderReq, new()
    where R : CancelPaymentOrderRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            CancelPaymentOrderExReq cancelOrderRequest = new CancelPaymentOrderExReq
            {
                OrderId = requestParameter.OrderId,
                OrderKey = requestParameter.OrderKey,
                Status = requestParameter.Status

            };

            var cancelOrderResponse = InvoiceCloudCommunicator.Instance.SendRequest<GetLastOrderExRes>(cancelOrderRequest, InvoiceCloudCommunicatorServices.CancelPaymentOrder, RequestLanguage);

            if (!cancelOrderResponse.Success)
            {
                // Throwing here skips the two assignments below, so Success is set only when the
                // service accepted the cancellation.
                throw new SOLRANEXBusinessException(cancelOrderResponse.Message);
            }

            responseParameter.Success = SuccessEnum.Success;
            responseParameter.Message = cancelOrderResponse.Message;
        }
    }
}
