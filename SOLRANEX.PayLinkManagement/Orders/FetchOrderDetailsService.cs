using Common.Message.CubeMessages.PayLink;

namespace SOLRANEX.PayLinkManagement
{
    /// <summary>
    /// The order that the pay-link page opens (its POID, MID and TID): YallaBill's FetchOrderDetailsService, which the page
    /// asks without a session
    /// </summary>
    public class FetchOrderDetailsService : SOLRANEX.YallaBillManagement.Invoice.FetchOrderDetailsService<OrderDetailsInqReq, OrderDetailsInqRes>
    {
    }
}
