namespace Common.Message.CubeMessages
{
    /// <summary>
    /// An invoice whose last payment by the terminal is asked
    /// </summary>
    public class GetLastInvoiceTransactionReq : CubeTerminalRequestBase
    {
        public string InvoiceNumber { get; set; }
    }
}
