using System;
using System.Collections.Generic;
using Common.Constants;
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
        protected override Dictionary<string, string> SecuredFields(T requestParameter)
        {
            return new Dictionary<string, string> { { MwServerConstants.SystemReference, requestParameter.SystemReference.ToString() } };
        }

        protected override void ExecuteTerminalOperation(T requestParameter, R responseParameter)
        {
            var transaction = GetTerminalTransaction(requestParameter.SystemReference);
            if (transaction.ResponseCode != 0 || transaction.IsRefund)
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidTransaction);

            int decimalFraction = CurrencyManagement.GetDecimalFraction(transaction.CurrencyId);
            var notified = InvoiceCloudCommunicator.Instance.SendRequest<NotifyInvoiceExRes>(new NotifyInvoiceExReq
            {
                MerchantId = RequestMerchant.MerchantId.ToString("0"),
                TerminalId = requestParameter.CardAcceptorTerminalID,
                Amount = AmountConverter.ConvertFromPiaster(transaction.Amount, decimalFraction),
                Currency = Convert.ToString(transaction.CurrencyId),
                InvoiceNumber = requestParameter.InvoiceNumber,
                BillerId = requestParameter.BillerId,
                ServiceId = requestParameter.ServiceId,
                IsLocalInvoice = requestParameter.IsLocalInvoice,
                StatusCode = transaction.ResponseCode.GetValueOrDefault(),
                TransactionRefNo = transaction.ExternalReceiptNo,
                ReceiptNo = transaction.RRN?.ToString() ?? transaction.STAN,
                SystemTraceNum = transaction.STAN,
                PaymentMethod = InvoicePaymentMethod.Card,
                BraroNiaRefNo = transaction.ID,
                ReceiptToken = transaction.ReceiptToken
            }, InvoiceCloudCommunicatorServices.NotifyInvoice, RequestLanguage);
            if (notified == null)
                throw new SOLRANEXSystemException(MwServerConstants.ServerConnectionError);
            if (!notified.Success)
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidTransaction);

            transaction.InvoiceNumber = notified.InvoiceNumber;
            transaction.ExtraInformation = notified.ExtraInformation;
            transaction.Reported = (int)Reported.Success;
            TransactionDBHelper.SaveTransaction(transaction);

            responseParameter.DisplayData = notified.DisplayData ?? string.Empty;
            responseParameter.InvoiceNumber = notified.InvoiceNumber;
            responseParameter.ExtraInformation = notified.ExtraInformation;
        }
    }
}
