namespace SOLRANEX.PayLinkManagement
{
    /// <summary>
    /// The invoice cloud's totals of the merchant's orders of the terminal: the terminal's GetMerchantInvoiceBalance of the
    /// Cube service (its request is a terminal's, checked as the Cube service checks it)
    /// </summary>
    public class GetMerchantInvoiceBalanceService : SOLRANEX.CubeManagement.Invoice.GetMerchantInvoiceBalance
    {
    }

    /// <summary>
    /// The terminal's newest transaction that paid the invoice: the Cube service's GetLastInvoiceTransaction
    /// </summary>
    public class GetLastInvoiceTransactionService : SOLRANEX.CubeManagement.Invoice.GetLastInvoiceTransaction
    {
    }

    /// <summary>
    /// The terminal's transactions that paid invoices, one page of them: the Cube service's SearchInvoiceTransactions
    /// </summary>
    public class SearchInvoiceTransactionsService : SOLRANEX.CubeManagement.Invoice.SearchInvoiceTransactions
    {
    }
}
