/*
 * Reads the terminal's stored transactions, not the invoice cloud. It takes a single row with a
 * page of size 1 and returns that sale's invoice data and identity.
 */
using Common.Exceptions;
using Common.Constants;
using Common.Message.CubeMessages.InvoiceCloudMessages;
using SOLRANEX.DBHelper;
using System.Linq;

namespace SOLRANEX.CubeManagement.Invoice
{
    public class GetLastInvoice : GetLastInvoice<GetLastInvoiceReq, GetLastInvoiceRes>
    {
    }

    /// <summary>
    /// The last invoice that the terminal paid: the invoice of its newest transaction that holds one, with that
    /// transaction (TransactionNotFound where none does)
    /// </summary>
    public class GetLastInvoice<T, R> : CubeTerminalOperationBase<T, R>
        where T : GetLastInvoiceReq, new()
        where R : GetLastInvoiceRes, new()
    {
        protected override void ExecuteTerminalOperation(T requestParameter, R responseParameter)
        {
            int totalCount;
            // Page 1 with size 1 returns at most one row, and FirstOrDefault yields null when the
            // search finds none. The ordering and filter come from the search helper.
            var last = TransactionDBHelper.SearchTerminalTransactions(RequestTerminal.NodeId, RequestMerchant.MerchantRefId, null, null, null, true, null, 1, 1, out totalCount).FirstOrDefault();
            if (last == null)
                throw new SOLRANEXBusinessException(MwServerConstants.TransactionNotFound);

            responseParameter.InvoiceNumber = last.InvoiceNumber;
            responseParameter.InvoiceReference1 = last.InvoiceReference1;
            responseParameter.InvoiceReference2 = last.InvoiceReference2;
            responseParameter.InvoiceReference3 = last.InvoiceReference3;
            responseParameter.ExtraInformation = last.ExtraInformation;
            // The transaction's own ID is returned as the system reference that later calls, such
            // as NotifyInvoice, look the sale up by.
            responseParameter.SystemReference = last.ID;
            // A transaction without an amount reports 0.
            responseParameter.Amount = last.Amount.GetValueOrDefault();
            responseParameter.Date = last.Date;
        }
    }
}
