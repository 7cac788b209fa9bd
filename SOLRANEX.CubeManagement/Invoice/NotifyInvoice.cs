/*
 * Reports an approved card sale to the invoice cloud as payment of an invoice, then stores the
 * invoice number and extra information the cloud returns on that sale. The static Notify holds the
 * cloud call and the save so it can be called outside this operation. The generic operation first
 * checks the sale is approved and not a refund, then calls Notify with no fallback reference.
 */
using System;
using System.Collections.Generic;
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.CubeMessages.InvoiceCloudMessages;
using Common.Message.IntegrationMessages.Invoice;
using Framework.Core;
using Framework.Manager;
using SOLRANEX.DBHelper;
using SOLRANEX.HostsCommunicatorEngine;
using SOLRANEX.Utilities;

namespace SOLRANEX.CubeManagement.Invoice
{
    public class NotifyInvoice : NotifyInvoice<NotifyInvoiceReq, NotifyInvoiceRes>
    {
        /// <summary>
        /// Tells the invoice cloud that the approved sale paid the invoice, and stores the invoice's number and extra information on the sale
        /// </summary>
        public static NotifyInvoiceExRes Notify(Transaction transaction, Merchant merchant, string terminalId, string invoiceNumber, string billerId, string serviceId,
            bool isLocalInvoice, string transactionRefNoFallback, string failureMessage, CUBELang language)
        {
            // The decimal fraction comes from the sale's own currency, not the merchant's default
            // as in FetchInvoice, so the amount is converted in that currency.
            int decimalFraction = CurrencyManagement.GetDecimalFraction(transaction.CurrencyId);
            var notified = InvoiceCloudCommunicator.Instance.SendRequest<NotifyInvoiceExRes>(new NotifyInvoiceExReq
            {
                MerchantId = merchant.MerchantId.ToString("0"),
                TerminalId = terminalId,
                Amount = AmountConverter.ConvertFromPiaster(transaction.Amount, decimalFraction),
                Currency = Convert.ToString(transaction.CurrencyId),
                InvoiceNumber = invoiceNumber,
                BillerId = billerId,
                ServiceId = serviceId,
                IsLocalInvoice = isLocalInvoice,
                StatusCode = transaction.ResponseCode.GetValueOrDefault(),
                TransactionRefNo = transaction.ExternalReceiptNo ?? transactionRefNoFallback,
                ReceiptNo = transaction.RRN?.ToString() ?? transaction.STAN,
                SystemTraceNum = transaction.STAN,
                PaymentMethod = InvoicePaymentMethod.Card,
                BraroNiaRefNo = transaction.ID,
                ReceiptToken = transaction.ReceiptToken
            }, InvoiceCloudCommunicatorServices.NotifyInvoice, language);
            // No reply is treated as a connection error. A reply without success uses the caller's
            // message, so each caller chooses the business error it reports.
            if (notified == null)
                throw new SOLRANEXSystemException(MwServerConstants.ServerConnectionError);
            if (!notified.Success)
                throw new SOLRANEXBusinessException(failureMessage);

            // These values are set and saved only after the cloud accepts the notice. A failed
            // notice throws first and leaves the stored sale unchanged.
            transaction.InvoiceNumber = notified.InvoiceNumber;
            transaction.ExtraInformation = notified.ExtraInformation;
            transaction.Reported = (int)Reported.Success;
            TransactionDBHelper.SaveTransaction(transaction);
            return notified;
        }
    }

    /// <summary>
    /// Tells the invoice cloud that an approved sale of the terminal (SystemReference) paid an invoice, as
    /// ExecuteTransaction notifies an invoice's sale (NotifyInvoice): the sale then holds the invoice's number and extra
    /// information. The secure hash also covers the sale
    /// </summary>
    public class NotifyInvoice<T, R> : CubeTerminalOperationBase<T, R>
        where T : NotifyInvoiceReq, new()
        where R : NotifyInvoiceRes, new()
    {
        /// <summary>
        /// The sale's reference is added to the secured fields, so the sale is covered by the
        /// request hash.
        /// </summary>
        protected override Dictionary<string, string> SecuredFields(T requestParameter)
        {
            return new Dictionary<string, string> { { MwServerConstants.SystemReference, requestParameter.SystemReference.ToString() } };
        }

        protected override void ExecuteTerminalOperation(T requestParameter, R responseParameter)
        {
            var transaction = GetTerminalTransaction(requestParameter.SystemReference);
            // ResponseCode 0 marks an approved sale. A null code also fails the `!= 0` test, so
            // sales without a code are rejected along with refunds.
            if (transaction.ResponseCode != 0 || transaction.IsRefund)
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidTransaction);

            // A null fallback means TransactionRefNo is null when the sale has no external receipt
            // number. A refused notice reports InvalidTransaction.
            var notified = NotifyInvoice.Notify(transaction, RequestMerchant, requestParameter.CardAcceptorTerminalID, requestParameter.InvoiceNumber, requestParameter.BillerId,
                requestParameter.ServiceId, requestParameter.IsLocalInvoice, null, MwServerConstants.InvalidTransaction, RequestLanguage);

            // The response gets an empty string, not null, when the cloud sends no display data.
            responseParameter.DisplayData = notified.DisplayData ?? string.Empty;
            responseParameter.InvoiceNumber = notified.InvoiceNumber;
            responseParameter.ExtraInformation = notified.ExtraInformation;
        }
    }
}
