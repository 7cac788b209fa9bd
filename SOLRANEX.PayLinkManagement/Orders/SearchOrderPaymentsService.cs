using System.Collections.Generic;
using Common.Message.CubeMessages.PayLink;
using Common.Message.IntegrationMessages.Invoice;
using Framework.Core;
using SOLRANEX.CubeManagement.Invoice;
using YallaBillOrder = Common.Message.YallaBillMessages.InvoiceCloudMessages;

namespace SOLRANEX.PayLinkManagement
{
    public class SearchOrderPaymentsService : SearchOrderPaymentsService<SearchOrderPaymentsReq, SearchOrderPaymentsRes>
    {
    }

    /// <summary>
    /// The payments of a pay-link order of the merchant's terminal (Invalid payment order id where the invoice cloud has
    /// none of the terminal) that the invoice cloud keeps: YallaBill's SearchPayLinkOrderPayment
    /// </summary>
    public class SearchOrderPaymentsService<T, R> : PayLinkOperationBase<T, R>
        where T : SearchOrderPaymentsReq, new()
        where R : SearchOrderPaymentsRes, new()
    {
        protected override void ExecuteInternal(T requestParameter, R responseParameter)
        {
            var order = InvoiceCloudOrders.GetTerminalOrder(requestParameter.OrderId, requestMerchant, requestTerminal, RequestLanguage);
            var payments = PayLinkAnswers.Succeeded(new SOLRANEX.YallaBillManagement.Invoice.SearchPayLinkOrderPayment { AllowAnonymous = true }.ExecuteOperation(new YallaBillOrder.SearchPayLinkOrderPaymentReq
            {
                Id = order.Id,
                MerchantId = requestMerchant.MerchantId
            }));
            responseParameter.Payments = payments.PaymentOrderTransactionSearchList ?? new List<OrderPaymentSearchExRow>();
            responseParameter.Success = true;
        }
    }
}
