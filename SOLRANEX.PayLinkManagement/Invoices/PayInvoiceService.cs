using System;
using Common.Constants;
using Common.Exceptions;
using Common.Message.CubeMessages.PayLink;
using Common.Message.IntegrationMessages.Invoice;
using Framework.Core;
using SOLRANEX.DBHelper;
using SOLRANEX.HostsCommunicatorEngine;
using SOLRANEX.Utilities;

namespace SOLRANEX.PayLinkManagement
{
    public class PayInvoiceService : PayInvoiceService<PayInvoiceReq, PayInvoiceRes>
    {
    }

    /// <summary>
    /// Tells the invoice cloud that an approved sale of the merchant's terminal (SystemReference) paid an invoice, as a
    /// terminal's NotifyInvoice and ExecuteTransaction notify an invoice's sale (NotifyInvoice): the sale then holds the
    /// invoice's number and extra information
    /// </summary>
    public class PayInvoiceService<T, R> : PayLinkOperationBase<T, R>
        where T : PayInvoiceReq, new()
        where R : PayInvoiceRes, new()
    {
        protected override void CheckRequiredFields(T requestParameter)
        {
            if (string.IsNullOrWhiteSpace(requestParameter.InvoiceNumber))
            {
                errors.Add(nameof(requestParameter.InvoiceNumber));
            }
        }

        protected override void ExecuteInternal(T requestParameter, R responseParameter)
        {
            var transaction = PayLinkPayments.GetApprovedSale(requestParameter.SystemReference, requestMerchant, requestTerminal);
            int decimalFraction = CurrencyManagement.GetDecimalFraction(transaction.CurrencyId);
            var notified = InvoiceCloudCommunicator.Instance.SendRequest<NotifyInvoiceExRes>(new NotifyInvoiceExReq
            {
                MerchantId = requestMerchant.MerchantId.ToString("0"),
                TerminalId = requestTerminal.TerminalId.ToString("0"),
                Amount = AmountConverter.ConvertFromPiaster(transaction.Amount, decimalFraction),
                Currency = Convert.ToString(transaction.CurrencyId),
                InvoiceNumber = requestParameter.InvoiceNumber,
                BillerId = requestParameter.BillerId,
                ServiceId = requestParameter.ServiceId,
                IsLocalInvoice = requestParameter.IsLocalInvoice,
                StatusCode = transaction.ResponseCode.GetValueOrDefault(),
                TransactionRefNo = transaction.ExternalReceiptNo ?? transaction.ID.ToString(),
                ReceiptNo = transaction.RRN?.ToString() ?? transaction.STAN,
                SystemTraceNum = transaction.STAN,
                PaymentMethod = InvoicePaymentMethod.Card,
                BraroNiaRefNo = transaction.ID,
                ReceiptToken = transaction.ReceiptToken
            }, InvoiceCloudCommunicatorServices.NotifyInvoice, RequestLanguage);
            if (notified == null)
            {
                throw new SOLRANEXSystemException(MwServerConstants.ServerConnectionError);
            }
            if (!notified.Success)
            {
                throw new SOLRANEXBusinessException(PayLinkOrderConstants.InvoiceNotFound);
            }

            transaction.InvoiceNumber = notified.InvoiceNumber;
            transaction.ExtraInformation = notified.ExtraInformation;
            transaction.Reported = (int)Reported.Success;
            TransactionDBHelper.SaveTransaction(transaction);

            responseParameter.InvoiceNumber = notified.InvoiceNumber;
            responseParameter.ExtraInformation = notified.ExtraInformation;
            responseParameter.DisplayData = notified.DisplayData ?? string.Empty;
            responseParameter.Success = true;
        }
    }
}
