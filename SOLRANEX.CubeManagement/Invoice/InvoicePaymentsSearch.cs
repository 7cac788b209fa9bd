/*
 * Lists the payments the invoice cloud holds for one of the terminal's pay-link orders. It checks
 * ownership first, then searches by the cloud's order id.
 */
using System.Collections.Generic;
using Common.Constants;
using Common.Message.CubeMessages.InvoiceCloudMessages;
using Common.Message.IntegrationMessages.Invoice;
using SOLRANEX.HostsCommunicatorEngine;

namespace SOLRANEX.CubeManagement.Invoice
{
    public class InvoicePaymentsSearch : InvoicePaymentsSearch<InvoicePaymentsSearchReq, InvoicePaymentsSearchRes>
    {
    }

    /// <summary>
    /// The payments of a pay-link order of the terminal that the invoice cloud keeps (OrderPaymentsSearchEx, as the
    /// merchant's SearchPayLinkOrderPayment asks)
    /// </summary>
    public class InvoicePaymentsSearch<T, R> : CubeTerminalOperationBase<T, R>
        where T : InvoicePaymentsSearchReq, new()
        where R : InvoicePaymentsSearchRes, new()
    {
        protected override void ExecuteTerminalOperation(T requestParameter, R responseParameter)
        {
            // The ownership check runs before the payment search, so payments of another
            // merchant's or terminal's order are never requested.
            var order = InvoiceCloudOrders.GetTerminalOrder(requestParameter.OrderId, RequestMerchant, RequestTerminal, RequestLanguage);
            var payments = InvoiceCloudCommunicator.Instance.SendRequest<OrderPaymentsSearchExRes>(new OrderPaymentsSearchExReq
            {
                Id = order.Id,
                MerchantId = RequestMerchant.MerchantId
            }, InvoiceCloudCommunicatorServices.OrderPaymentsSearchEx, RequestLanguage);
            // A reply without OrderPaymentsList gives an empty list rather than null.
            responseParameter.Payments = Answered(payments, payments?.Success == true, payments?.Message).OrderPaymentsList ?? new List<OrderPaymentSearchExRow>();
        }
    }
}
