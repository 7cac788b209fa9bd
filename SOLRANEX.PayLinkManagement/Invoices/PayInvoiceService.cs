using Common.Constants;
using Common.Message.CubeMessages.PayLink;
using Framework.Core;
using SOLRANEX.CubeManagement.Invoice;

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
            var notified = NotifyInvoice.Notify(transaction, requestMerchant, requestTerminal.TerminalId.ToString("0"), requestParameter.InvoiceNumber, requestParameter.BillerId,
                requestParameter.ServiceId, requestParameter.IsLocalInvoice, transaction.ID.ToString(), PayLinkOrderConstants.InvoiceNotFound, RequestLanguage);

            responseParameter.InvoiceNumber = notified.InvoiceNumber;
            responseParameter.ExtraInformation = notified.ExtraInformation;
            responseParameter.DisplayData = notified.DisplayData ?? string.Empty;
            responseParameter.Success = true;
        }
    }
}
