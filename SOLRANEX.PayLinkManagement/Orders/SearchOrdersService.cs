using System.Collections.Generic;
using Common.Message.CubeMessages.PayLink;
using Framework.Core;
using YallaBillOrder = Common.Message.YallaBillMessages.InvoiceCloudMessages;

namespace SOLRANEX.PayLinkManagement
{
    public class SearchOrdersService : SearchOrdersService<SearchOrdersReq, SearchOrdersRes>
    {
    }

    /// <summary>
    /// The pay-link orders of the merchant's terminal that the invoice cloud keeps, filtered where a filter is given, one
    /// page of them: YallaBill's SearchPayLinkOrder of the merchant and terminal that the pay-link checks let in
    /// </summary>
    public class SearchOrdersService<T, R> : PayLinkOperationBase<T, R>
        where T : SearchOrdersReq, new()
        where R : SearchOrdersRes, new()
    {
        protected override void ExecuteInternal(T requestParameter, R responseParameter)
        {
            var found = PayLinkAnswers.Succeeded(new SOLRANEX.YallaBillManagement.Invoice.SearchPayLinkOrder { AllowAnonymous = true }.ExecuteOperation(new YallaBillOrder.SearchPayLinkOrderReq
            {
                MerchantId = requestMerchant.MerchantId,
                TerminalId = requestTerminal.TerminalId,
                InsertionDateTimeFrom = requestParameter.DateFrom,
                InsertionDateTimeTo = requestParameter.DateTo,
                PaymentStatus = requestParameter.OrderStatusId,
                MerchantReference = requestParameter.MerchantReference,
                PageSize = requestParameter.PageSize,
                CurrentPage = requestParameter.CurrentPage,
                SortCol = requestParameter.SortCol,
                SortDir = requestParameter.SortDir
            }));
            responseParameter.Orders = found.PaymentOrderSearchList ?? new List<YallaBillOrder.PaymentOrderSearchModel>();
            responseParameter.TotalCount = found.TotalCount;
            responseParameter.Success = true;
        }
    }
}
