using Common.DbPropertyLayer;

namespace Common.Message.CubeMessages
{
    /// <summary>
    /// The terminal's last transaction that paid the invoice
    /// </summary>
    public class GetLastInvoiceTransactionRes : CubeTerminalResponseBase
    {
        public Transaction Transaction { get; set; }
    }
}
