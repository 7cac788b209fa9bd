using System.Collections.Generic;
using Common.Constants;
using Common.Exceptions;
using Common.Message.CubeMessages.InvoiceCloudMessages;
using Common.Message.CubeMessages.PayLink;
using Framework.Definitions;
using SOLRANEX.DBHelper;
using SOLRANEX.PayLinkManagement;

namespace SOLRANEX.CubeManagement.Invoice
{
    public class NotifyOrderPayment : NotifyOrderPayment<NotifyOrderPaymentReq, NotifyOrderPaymentRes>
    {
    }

    /// <summary>
    /// Tells the invoice cloud that an approved sale of the terminal (SystemReference; a sale for an order, as
    /// ExecuteTransaction stores it, names that order) paid a pay-link order of the terminal: the order confirmation
    /// that the wallet payments run (ConfirmPaymentOrderService), with the sale's reference; the order is then read
    /// again and must be paid, and the sale names the order. The secure hash also covers the order and the sale
    /// </summary>
    public class NotifyOrderPayment<T, R> : CubeTerminalOperationBase<T, R>
        where T : NotifyOrderPaymentReq, new()
        where R : NotifyOrderPaymentRes, new()
    {
        protected override Dictionary<string, string> SecuredFields(T requestParameter)
        {
            return new Dictionary<string, string>
            {
                { MwServerConstants.OrderId, requestParameter.OrderId.ToString() },
                { MwServerConstants.SystemReference, requestParameter.SystemReference.ToString() }
            };
        }

        protected override void ExecuteTerminalOperation(T requestParameter, R responseParameter)
        {
            var transaction = GetTerminalTransaction(requestParameter.SystemReference);
            if (transaction.ResponseCode != 0 || transaction.IsRefund
                || (!string.IsNullOrWhiteSpace(transaction.OrderId) && transaction.OrderId != requestParameter.OrderId.ToString()))
            {
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidTransaction);
            }
            var order = InvoiceCloudOrders.GetTerminalOrder(requestParameter.OrderId, RequestMerchant, RequestTerminal, RequestLanguage);

            var confirmed = new ConfirmPaymentOrderService().ExecuteOperation(new ConfirmPaymentOrderReq
            {
                OrderId = order.Id.ToString(),
                BraroNiaTxnSource = "Cube",
                PaymentRefNumber = transaction.ExternalReceiptNo ?? transaction.ID.ToString(),
                MerchantId = requestParameter.CardAcceptorIDcode,
                TerminalId = requestParameter.CardAcceptorTerminalID,
                DateTimeLocalTrxn = requestParameter.DateTimeLocalTrxn
            });
            order = InvoiceCloudOrders.GetTerminalOrder(order.Id, RequestMerchant, RequestTerminal, RequestLanguage);
            if (confirmed.Success != SuccessEnum.Success || !order.IsPaid)
                throw new SOLRANEXBusinessException(InvoiceCloudCommunicatorErrorsConstants.InvalidConfirmPaymentOrderId);

            transaction.OrderId = order.Id.ToString();
            transaction.Reported = (int)Reported.Success;
            TransactionDBHelper.SaveTransaction(transaction);
            responseParameter.OrderId = order.Id;
        }
    }
}
