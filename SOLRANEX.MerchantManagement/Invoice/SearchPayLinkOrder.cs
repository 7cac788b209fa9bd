/*
 * Lists a merchant's payment orders through the invoice cloud service. Results can be filtered by
 * terminal, insertion date range, payment status and merchant reference, and are paged and sorted.
 * ValidateRequest requires a request and a non-zero merchant id. Execute confirms that the
 * merchant exists locally, forwards the filter, and maps each returned order into a
 * PaymentOrderSearchModel.
 */
#region using directives
using Framework.Core;
using SOLRANEX.HostsCommunicatorEngine;
using Common.Constants;
using Common.Exceptions;
using Common.Message.MerchantMessages.InvoiceCloudMessages;
using Common.Message.IntegrationMessages.Invoice;
using SOLRANEX.DBHelper;
using Common.DbPropertyLayer;
#endregion

namespace SOLRANEX.MerchantManagement.Invoice
{
    #region SearchPayLinkOrder

    public class SearchPayLinkOrder : SearchPayLinkOrder<SearchPayLinkOrderReq, SearchPayLinkOrderRes>
    {
    }

    public class SearchPayLinkOrder<T, R> : TransformOperationBase<T, R>
        where T : SearchPayLinkOrderReq, new()
        where R : SearchPayLinkOrderRes, new()
    {

        #region Methods

        protected override void ValidateRequest(T requestParameter)
        {
            if (requestParameter == null)
            {
                throw new SOLRANEXBusinessException(InvoiceCloudCommunicatorErrorsConstants.InvalidInitiateOrderRequest);
            }
            // TerminalId is not required here and goes into the remote filter as given.
            if (requestParameter.MerchantId == 0)
            {
                throw new SOLRANEXBusinessException(InvoiceCloudCommunicatorErrorsConstants.InvalidInitiateOrderMerchantId);
            }
        }
        protected override void Execute(T requestParameter, R responseParameter)
        {
            // The merchant id sent on is the one read from the database record, after a missing
            // merchant has been rejected.
            Merchant Merchant = MerchantDBHelper.GetMerchantByMerchantId(requestParameter.MerchantId);

            if (Merchant == null)
                throw new SOLRANEXBusinessException(InvoiceCloudCommunicatorErrorsConstants.InvalidInitiateOrderMerchantId);

            // Paging and sort settings pass through unchanged; no defaults or limits are applied
            // here.
            OrdersSearchExReq InvoiceOrdersSearch = new OrdersSearchExReq()
            {
                MerchantId = Merchant.MerchantId,
                TerminalId = requestParameter.TerminalId,
                InsertionDateFrom = requestParameter.InsertionDateTimeFrom,
                InsertionDateTo = requestParameter.InsertionDateTimeTo,
                PaymentStatus = requestParameter.PaymentStatus,
                PageSize = requestParameter.PageSize,
                CurrentPage = requestParameter.CurrentPage,
                SortCol = requestParameter.SortCol,
                SortDir = requestParameter.SortDir,
                MerchantReference = requestParameter.MerchantReference
            };

            OrdersSearchExRes InvoiceOrdersSearchRes = InvoiceCloudCommunicator.Instance.SendRequest<OrdersSearchExRes>(InvoiceOrdersSearch, InvoiceCloudCommunicatorServices.OrdersSearch);

            // A reply with Success false ends the call, raising the remote message as a business
            // exception.
            if (!InvoiceOrdersSearchRes.Success)
                throw new SOLRANEXBusinessException(InvoiceOrdersSearchRes.Message);

            // Each remote order becomes a new model with the listed fields copied one to one; any
            // field not listed is dropped.
            responseParameter.PaymentOrderSearchList = InvoiceOrdersSearchRes.OrdersList.ConvertAll(x => new PaymentOrderSearchModel()
            {
                Id = x.Id,
                Amount = x.Amount,
                DecimalFraction = x.DecimalFraction,
                BillerRefNumber = x.BillerRefNumber,
                DateTimeFirstlyOpened = x.DateTimeFirstlyOpened,
                InsertionDateTime = x.InsertionDateTime,
                OrderKey = x.OrderKey,
                OrderStatus = x.OrderStatus,
                PayerName = x.PayerName,
                PaymentMethod = x.PaymentMethod,
                TerminalId = x.TerminalId,
                MaxNumberOfPayment = x.MaxNumberOfPayment,
                NumberOfPayment = x.NumberOfPayment,
                Currency = x.Currency
            });

            responseParameter.Success = Framework.Definitions.SuccessEnum.TRUE;
            // TotalCount comes from the reply, not from the size of the mapped list, so it can
            // exceed the number of orders on the current page.
            responseParameter.TotalCount = InvoiceOrdersSearchRes.TotalCount;
        }
        #endregion
   }
    #endregion
}
