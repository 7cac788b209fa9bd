using System.Collections.Generic;
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.CubeMessages.InvoiceCloudMessages;
using Common.Message.CubeMessages.PayLink;
using Common.Message.IntegrationMessages.Invoice;
using Framework.Definitions;
using SOLRANEX.DBHelper;
using SOLRANEX.PayLinkManagement;

namespace SOLRANEX.CubeManagement.Invoice
{
    public class NotifyOrderPayment : NotifyOrderPayment<NotifyOrderPaymentReq, NotifyOrderPaymentRes>
    {
        /// <summary>
        /// Confirms at the invoice cloud that the approved sale paid the terminal's order, which must then be paid, and names the order on the sale
        /// </summary>
        public static OrderDetailsInqExternalRes ConfirmPayment(Transaction transaction, long orderId, Merchant merchant, Terminal terminal, string txnSource,
            string merchantId, string terminalId, string dateTimeLocalTrxn, CUBELang language)
        {
            var order = InvoiceCloudOrders.GetTerminalOrder(orderId, merchant, terminal, language);

            var confirmed = new ConfirmPaymentOrderService().ExecuteOperation(new ConfirmPaymentOrderReq
            {
                OrderId = order.Id.ToString(),
                BraroNiaTxnSource = txnSource,
                PaymentRefNumber = transaction.ExternalReceiptNo ?? transaction.ID.ToString(),
                MerchantId = merchantId,
                TerminalId = terminalId,
                DateTimeLocalTrxn = dateTimeLocalTrxn
            });
            order = InvoiceCloudOrders.GetTerminalOrder(order.Id, merchant, terminal, language);
            if (confirmed.Success != SuccessEnum.Success || !order.IsPaid)
                throw new SOLRANEXBusinessException(InvoiceCloudCommunicatorErrorsConstants.InvalidConfirmPaymentOrderId);

            transaction.OrderId = order.Id.ToString();
            transaction.Reported = (int)Reported.Success;
            TransactionDBHelper.SaveTransaction(transaction);
            return order;
        }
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
            var order = NotifyOrderPayment.ConfirmPayment(transaction, requestParameter.OrderId, RequestMerchant, RequestTerminal, "Cube", requestParameter.CardAcceptorIDcode,
                requestParameter.CardAcceptorTerminalID, requestParameter.DateTimeLocalTrxn, RequestLanguage);
            responseParameter.OrderId = order.Id;
        }
    }
}
