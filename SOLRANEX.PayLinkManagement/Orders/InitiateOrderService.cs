using System.Collections.Generic;
using Common.Constants;
using Common.Message.CubeMessages.PayLink;
using Framework.Core;
using YallaBillOrder = Common.Message.YallaBillMessages.InvoiceCloudMessages;

namespace SOLRANEX.PayLinkManagement
{
    public class InitiateOrderService : InitiateOrderService<InitiateOrderReq, InitiateOrderRes>
    {
    }

    /// <summary>
    /// A pay-link order of the merchant's terminal made at the invoice cloud: YallaBill's SavePayLinkOrder (the order's
    /// payment channels from the terminal and its bank), run for the merchant and terminal that the pay-link checks let
    /// in. The secure hash also covers the amount
    /// </summary>
    public class InitiateOrderService<T, R> : PayLinkOperationBase<T, R>
        where T : InitiateOrderReq, new()
        where R : InitiateOrderRes, new()
    {
        protected override Dictionary<string, string> GetSecureHashData(T requestParameter)
        {
            return new Dictionary<string, string> { { MwServerConstants.Amount, requestParameter.Amount.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) } };
        }

        protected override void ExecuteInternal(T requestParameter, R responseParameter)
        {
            var saved = PayLinkAnswers.Succeeded(new SOLRANEX.YallaBillManagement.Invoice.SavePayLinkOrder { AllowAnonymous = true }.ExecuteOperation(new YallaBillOrder.SavePayLinkOrderReq
            {
                MerchantId = requestMerchant.MerchantId,
                NodeId = requestTerminal.NodeId,
                Amount = requestParameter.Amount,
                Currency = requestParameter.Currency,
                BillerRefNumber = requestParameter.MerchantReference,
                PayerName = requestParameter.PayerName,
                Description = requestParameter.Description,
                Notes = requestParameter.Notes,
                ExpiryDateTime = requestParameter.ExpiryDateTime,
                MaxNumberOfPayment = requestParameter.MaxNumberOfPayment,
                NotificationMethod = requestParameter.NotificationMethod,
                NotificationValue = requestParameter.NotificationValue,
                CallBackUrl = requestParameter.CallBackUrl
            }));
            responseParameter.OrderId = saved.OrderId;
            responseParameter.OrderUrl = saved.OrderUrl;
            responseParameter.MaxNumberOfPayment = saved.MaxNumberOfPayment;
            responseParameter.Success = true;
        }
    }
}
