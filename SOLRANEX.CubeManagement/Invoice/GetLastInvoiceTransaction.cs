/*
 * Finds the terminal's latest stored transaction for a given invoice number, using the same
 * single-row search as GetLastInvoice with the invoice number added as a filter.
 */
using System.Linq;
using Common.Constants;
using Common.Exceptions;
using Common.Message.CubeMessages;
using SOLRANEX.DBHelper;

namespace SOLRANEX.CubeManagement.Invoice
{
    public class GetLastInvoiceTransaction : GetLastInvoiceTransaction<GetLastInvoiceTransactionReq, GetLastInvoiceTransactionRes>
    {
    }

    /// <summary>
    /// The terminal's newest transaction that paid the invoice (TransactionNotFound where none did)
    /// </summary>
    public class GetLastInvoiceTransaction<T, R> : CubeTerminalOperationBase<T, R>
        where T : GetLastInvoiceTransactionReq, new()
        where R : GetLastInvoiceTransactionRes, new()
    {
        protected override void ExecuteTerminalOperation(T requestParameter, R responseParameter)
        {
            // A missing or blank invoice number is rejected as a system error before any search.
            // Otherwise the search would not be narrowed to an invoice.
            if (string.IsNullOrWhiteSpace(requestParameter.InvoiceNumber))
                throw new SOLRANEXSystemException(string.Format(MwServerConstants.RequestFieldsRequiredError, "InvoiceNumber"));
            int totalCount;
            // Page 1 with size 1 gives at most one row. A null result is turned into
            // TransactionNotFound just below.
            responseParameter.Transaction = TransactionDBHelper.SearchTerminalTransactions(RequestTerminal.NodeId, RequestMerchant.MerchantRefId, null, null, null, true,
                requestParameter.InvoiceNumber, 1, 1, out totalCount).FirstOrDefault();
            if (responseParameter.Transaction == null)
                throw new SOLRANEXBusinessException(MwServerConstants.TransactionNotFound);
        }
    }
}
