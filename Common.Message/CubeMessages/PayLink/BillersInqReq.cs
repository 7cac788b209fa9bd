namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// Asks for the billers whose invoices the merchant's terminal takes, with their services
    /// </summary>
    public class BillersInqReq : PayLinkRequestBase
    {
    }
}
