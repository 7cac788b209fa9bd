using System.Linq;
using Common.Constants;
using Common.Exceptions;
using Common.Message.CubeMessages.PayLink;
using Framework.Core;
using YallaBillOrder = Common.Message.YallaBillMessages.InvoiceCloudMessages;

namespace SOLRANEX.PayLinkManagement
{
    public class GetLocalInvoiceService : GetLocalInvoiceService<GetLocalInvoiceReq, GetLocalInvoiceRes>
    {
    }

    /// <summary>
    /// The merchant's local invoice of a merchant reference code: its pay-link order whose merchant reference
    /// (BillerRefNumber, the invoice number that FetchInvoiceEx reads) is the code, as YallaBill's SearchPayLinkOrder finds
    /// the merchant's orders of a reference (InvoiceNotFound where none is)
    /// </summary>
    public class GetLocalInvoiceService<T, R> : PayLinkOperationBase<T, R>
        where T : GetLocalInvoiceReq, new()
        where R : GetLocalInvoiceRes, new()
    {
        protected override void CheckRequiredFields(T requestParameter)
        {
            if (string.IsNullOrWhiteSpace(requestParameter.MerchantReference))
            {
                errors.Add(nameof(requestParameter.MerchantReference));
            }
        }

        protected override void ExecuteInternal(T requestParameter, R responseParameter)
        {
            var found = PayLinkAnswers.Succeeded(new SOLRANEX.YallaBillManagement.Invoice.SearchPayLinkOrder { AllowAnonymous = true }.ExecuteOperation(new YallaBillOrder.SearchPayLinkOrderReq
            {
                MerchantId = requestMerchant.MerchantId,
                MerchantReference = requestParameter.MerchantReference,
                SortCol = "Id",
                SortDir = "desc"
            }));
            responseParameter.Invoice = found.PaymentOrderSearchList?.FirstOrDefault(o => o.BillerRefNumber == requestParameter.MerchantReference);
            if (responseParameter.Invoice == null)
            {
                throw new SOLRANEXBusinessException(PayLinkOrderConstants.InvoiceNotFound);
            }
            responseParameter.Success = true;
        }
    }
}
