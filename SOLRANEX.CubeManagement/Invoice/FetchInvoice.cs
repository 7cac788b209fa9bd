/*
 * Asks the invoice cloud for an invoice before payment. It converts the terminal's minor-unit
 * amount using the decimal fraction of the merchant bank's default currency, and returns the
 * invoice's three references and message.
 */
using System;
using System.Collections.Generic;
using Common.Constants;
using Common.Message.CubeMessages.InvoiceCloudMessages;
using Common.Message.IntegrationMessages.Invoice;
using Framework.Core;
using Framework.Manager;
using SOLRANEX.HostsCommunicatorEngine;
using SOLRANEX.Utilities;

namespace SOLRANEX.CubeManagement.Invoice
{
    public class FetchInvoice : FetchInvoice<FetchInvoiceReq, FetchInvoiceRes>
    {
    }

    /// <summary>
    /// An invoice asked of the invoice cloud before the terminal takes its payment, as ExecuteTransaction asks it for an
    /// invoice's sale (FetchInvoiceEx, the business rules applied): its references
    /// </summary>
    public class FetchInvoice<T, R> : CubeTerminalOperationBase<T, R>
        where T : FetchInvoiceReq, new()
        where R : FetchInvoiceRes, new()
    {
        protected override void ExecuteTerminalOperation(T requestParameter, R responseParameter)
        {
            // A null BankId becomes 0. If no default currency is configured, ParamValue is null
            // and Convert.ToInt32 of a null string gives 0, so that currency id is used to pick
            // the decimal fraction.
            int decimalFraction = CurrencyManagement.GetDecimalFraction(Convert.ToInt32(SysConfigurationManager.GetDefaultCurrency(RequestMerchant.BankId.GetValueOrDefault())?.ParamValue));
            var invoice = InvoiceCloudCommunicator.Instance.SendRequest<FetchInvoiceExRes>(new FetchInvoiceExReq
            {
                MerchantId = requestParameter.CardAcceptorIDcode,
                TerminalId = requestParameter.CardAcceptorTerminalID,
                InvoiceNumber = requestParameter.InvoiceNumber,
                BillerId = requestParameter.BillerId,
                ServiceId = requestParameter.ServiceId,
                Amount = AmountConverter.ConvertFromPiaster(requestParameter.AmountTrxn, decimalFraction),
                ApplyBusinessRoles = true,
                IsLocalInvoice = requestParameter.IsLocalInvoice,
                Fields = requestParameter.Fields?.ConvertAll(f => new FieldExData { Id = Convert.ToInt64(f.Id), Value = f.Value })
            }, InvoiceCloudCommunicatorServices.FetchInvoiceEx, RequestLanguage);
            // The `?.` checks give Answered false for a null reply before the invoice's fields are
            // read below.
            Answered(invoice, invoice?.Success == true, invoice?.Message);

            responseParameter.Reference1 = invoice.Reference1;
            responseParameter.Reference2 = invoice.Reference2;
            responseParameter.Reference3 = invoice.Reference3;
            responseParameter.Message = invoice.Message;
        }
    }
}
