/*
 * Asks the invoice cloud's FetchInvoiceEx about an invoice on behalf of the request merchant and
 * terminal, with business rules applied. It returns the invoice's three references and message.
 * The request must name an invoice number. The cloud's answer is passed to PayLinkAnswers.Answered
 * before any of its fields are copied to the response.
 */
using Common.Constants;
using Common.Message.CubeMessages.PayLink;
using Common.Message.IntegrationMessages.Invoice;
using Framework.Core;
using SOLRANEX.HostsCommunicatorEngine;

namespace SOLRANEX.PayLinkManagement
{
    /// <summary>
    /// This class fixes the generic operation to the standard invoice inquiry request and response
    /// types.
    /// </summary>
    public class InvoiceInqService : InvoiceInqService<InvoiceInqReq, InvoiceInqRes>
    {
    }

    /// <summary>
    /// An invoice asked of the invoice cloud before the merchant's terminal takes its payment, as a terminal's FetchInvoice
    /// and ExecuteTransaction ask it (FetchInvoiceEx, the business rules applied): its references
    /// </summary>
    public class InvoiceInqService<T, R> : PayLinkOperationBase<T, R>
        where T : InvoiceInqReq, new()
        where R : InvoiceInqRes, new()
    {
        /// <summary>
        /// A blank or missing invoice number is recorded as a field error under the property's
        /// name.
        /// </summary>
        protected override void CheckRequiredFields(T requestParameter)
        {
            if (string.IsNullOrWhiteSpace(requestParameter.InvoiceNumber))
            {
                errors.Add(nameof(requestParameter.InvoiceNumber));
            }
        }

        protected override void ExecuteInternal(T requestParameter, R responseParameter)
        {
            // The merchant and terminal ids are formatted with "0", so they are sent without
            // decimals. The biller, service, amount and local-invoice flag are passed on as the
            // request gave them.
            var invoice = InvoiceCloudCommunicator.Instance.SendRequest<FetchInvoiceExRes>(new FetchInvoiceExReq
            {
                MerchantId = requestMerchant.MerchantId.ToString("0"),
                TerminalId = requestTerminal.TerminalId.ToString("0"),
                InvoiceNumber = requestParameter.InvoiceNumber,
                BillerId = requestParameter.BillerId,
                ServiceId = requestParameter.ServiceId,
                Amount = requestParameter.Amount,
                ApplyBusinessRoles = true,
                IsLocalInvoice = requestParameter.IsLocalInvoice
            }, InvoiceCloudCommunicatorServices.FetchInvoiceEx, RequestLanguage);
            // The success flag and message come from the answer itself and are read null-safely
            // here.
            PayLinkAnswers.Answered(invoice, invoice?.Success == true, invoice?.Message);

            // The three references are copied to the response unchanged, in order.
            responseParameter.Reference1 = invoice.Reference1;
            responseParameter.Reference2 = invoice.Reference2;
            responseParameter.Reference3 = invoice.Reference3;
            responseParameter.Message = invoice.Message;
            responseParameter.Success = true;
        }
    }
}
