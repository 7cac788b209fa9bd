namespace Common.Message.CubeMessages
{
    /// <summary>
    /// Asks for the invoice cloud's totals of the merchant's orders of the terminal
    /// </summary>
    public class GetMerchantInvoiceBalanceReq : CubeTerminalRequestBase
    {
    }
}
