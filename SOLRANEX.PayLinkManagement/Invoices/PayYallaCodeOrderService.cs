using Common.Constants;
using Common.Exceptions;
using Common.Message.CubeMessages.PayLink;
using Framework.Core;
using SOLRANEX.CubeManagement.Invoice;
using SOLRANEX.DBHelper;

namespace SOLRANEX.PayLinkManagement
{
    public class PayYallaCodeOrderService : PayYallaCodeOrderService<PayYallaCodeOrderReq, PayYallaCodeOrderRes>
    {
    }

    /// <summary>
    /// Tells the invoice cloud that an approved sale of the merchant's terminal (SystemReference) paid the order of a Yalla
    /// code of the merchant (InvalidYallaCode otherwise), as a terminal's NotifyOrderPayment does: the order confirmation
    /// (ConfirmPaymentOrderService) with the sale's reference; the order is then read again and must be paid, and the
    /// sale names the order
    /// </summary>
    public class PayYallaCodeOrderService<T, R> : PayLinkOperationBase<T, R>
        where T : PayYallaCodeOrderReq, new()
        where R : PayYallaCodeOrderRes, new()
    {
        protected override void ExecuteInternal(T requestParameter, R responseParameter)
        {
            var code = string.IsNullOrWhiteSpace(requestParameter.YallaCode) ? null : OrderYallaCodeDBHelper.GetOrderYallaCode(requestParameter.YallaCode.Trim());
            var orderTerminal = code == null || code.MerchantRefId != requestMerchant.MerchantRefId ? null : TerminalDBHelper.GetTerminal(code.TerminalNodeId);
            if (orderTerminal == null)
            {
                throw new SOLRANEXBusinessException(PayLinkOrderConstants.InvalidYallaCode);
            }
            var transaction = PayLinkPayments.GetApprovedSale(requestParameter.SystemReference, requestMerchant, requestTerminal, code.OrderId.ToString());
            var order = NotifyOrderPayment.ConfirmPayment(transaction, code.OrderId, requestMerchant, orderTerminal, "YallaCode", requestParameter.MerchantId,
                requestParameter.TerminalId, requestParameter.DateTimeLocalTrxn, RequestLanguage);
            responseParameter.OrderId = order.Id;
            responseParameter.OrderStatusId = order.OrderStatusId;
            responseParameter.OrderStatus = order.OrderStatus;
            responseParameter.Success = true;
        }
    }
}
