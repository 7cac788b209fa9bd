/*
 * Fetches the payments made against one payment order from the invoice cloud service and adds a
 * display amount that includes the currency name. ValidateRequest requires a request, a non-zero
 * merchant id and a non-zero order id. Execute sends both ids and passes the returned payment list
 * straight into the response. It then formats each amount and counts the rows.
 */
#region using directives
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.IntegrationMessages.Invoice;
using Common.Message.MerchantMessages.InvoiceCloudMessages;
using Framework.Core;
using Framework.Manager;
using SOLRANEX.DBHelper;
using SOLRANEX.HostsCommunicatorEngine;
using System.Linq;
#endregion

namespace SOLRANEX.MerchantManagement.Invoice
{
    #region SearchPayLinkOrderPayment

    public class SearchPayLinkOrderPayment : SearchPayLinkOrderPayment<SearchPayLinkOrderPaymentReq, SearchPayLinkOrderPaymentRes>
    {
    }

    public class SearchPayLinkOrderPayment<T, R> : TransformOperationBase<T, R>
        where T : SearchPayLinkOrderPaymentReq, new()
        where R : SearchPayLinkOrderPaymentRes, new()
    {
        #region Methods

        protected override void ValidateRequest(T requestParameter)
        {
            if (requestParameter == null)
            {
                throw new SOLRANEXBusinessException(InvoiceCloudCommunicatorErrorsConstants.InvalidInitiateOrderRequest);
            }
            if (requestParameter.MerchantId == 0)
            {
                throw new SOLRANEXBusinessException(InvoiceCloudCommunicatorErrorsConstants.InvalidInitiateOrderMerchantId);
            }
            if (requestParameter.Id == 0)
            {
                throw new SOLRANEXBusinessException(InvoiceCloudCommunicatorErrorsConstants.InvalidFetchOrderDetailsPoid);
            }
        }
        protected override void Execute(T requestParameter, R responseParameter)
        {
            OrderPaymentsSearchExReq OrderPaymentsSearchReq = new OrderPaymentsSearchExReq()
            {
                Id = requestParameter.Id,
                MerchantId = requestParameter.MerchantId
            };

            // A reply with Success false stops the call, raising the remote message as a business
            // exception.
            OrderPaymentsSearchExRes OrderPaymentsSearchRes = InvoiceCloudCommunicator.Instance.SendRequest<OrderPaymentsSearchExRes>(OrderPaymentsSearchReq, InvoiceCloudCommunicatorServices.OrderPaymentsSearch);

            if (!OrderPaymentsSearchRes.Success)
                throw new SOLRANEXBusinessException(OrderPaymentsSearchRes.Message);

            // The response holds the same list object as the reply, so the loop below changes the
            // very items the caller receives.
            responseParameter.PaymentOrderTransactionSearchList = OrderPaymentsSearchRes.OrderPaymentsList;
            // TotalCount stays 0 when the list is null or empty. Otherwise it equals the number of
            // returned payments, since no paging is applied here.
            responseParameter.TotalCount = 0;

            if (OrderPaymentsSearchRes.OrderPaymentsList != null && OrderPaymentsSearchRes.OrderPaymentsList.Any())
            {
                foreach (var item in responseParameter.PaymentOrderTransactionSearchList)
                {
                    // Each item's currency id is looked up in the cached currency list.
                    // FormattedAmount is set only when a currency with a non-blank description is
                    // found: for example, description USD and amount 150 give "USD 150". Otherwise
                    // it keeps the value from the reply.
                    Currency _Currency = CacheManager.Instance.CurrencyList.Where(x => x.Id == item.CurrencyId).FirstOrDefault();
                    if (item.CurrencyId != null && _Currency != null && !string.IsNullOrWhiteSpace(_Currency.Describtion))
                    {
                        item.FormattedAmount = string.Format("{0} {1}", _Currency.Describtion, item.Amount);
                    }
                }

                responseParameter.TotalCount = OrderPaymentsSearchRes.OrderPaymentsList.Count;
            }

            responseParameter.Success = Framework.Definitions.SuccessEnum.TRUE;
        }

        #endregion

    }
    #endregion
}
