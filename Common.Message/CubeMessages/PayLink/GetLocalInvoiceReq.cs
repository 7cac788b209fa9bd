namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// Asks for the merchant's local invoice (its pay-link order) of the merchant reference code
    /// </summary>
    public class GetLocalInvoiceReq : PayLinkRequestBase
    {
        public string MerchantReference { get; set; }
    }
}
