using Common.Message.CubeMessages;
using SOLRANEX.DBHelper;

namespace SOLRANEX.CubeManagement.Invoice
{
    public class SearchInvoiceTransactions : SearchInvoiceTransactions<SearchInvoiceTransactionsReq, SearchInvoiceTransactionsRes>
    {
    }

    /// <summary>
    /// The terminal's transactions that paid invoices: of the invoice number and between the dates (each where
    /// given), one page of them, the newest first
    /// </summary>
    public class SearchInvoiceTransactions<T, R> : CubeTerminalOperationBase<T, R>
        where T : SearchInvoiceTransactionsReq, new()
        where R : SearchInvoiceTransactionsRes, new()
    {
        protected override void ExecuteTerminalOperation(T requestParameter, R responseParameter)
        {
            int totalCount;
            responseParameter.Transactions = TransactionDBHelper.SearchTerminalTransactions(RequestTerminal.NodeId, RequestMerchant.MerchantRefId, null,
                requestParameter.DateFrom, requestParameter.DateTo, true, requestParameter.InvoiceNumber, requestParameter.PageSize, requestParameter.CurrentPage, out totalCount);
            responseParameter.TotalCount = totalCount;
        }
    }
}
